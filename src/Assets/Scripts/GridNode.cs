/*
 * Stores one grid cell: its world position, its array index, its terrain type, neighbours with
 * matching edges, and weak references to the map entities on it. Grid wires the neighbours through
 * SetFriend. Occupied spreads the MAP_OBJECT type to neighbours that lie under the same entity.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GridNode {    

    /**
     * WorldPosition is the detected position of the grid node in world space
     * GridPosition is its Node based Location
     */    
    public Vector3 mWorldPosition;
    public int mGridPosition;
	
    /**
     *  Friends are the grid node friends of the node
     *  Edges contain information from this node to friendslist index target
     */
    public GridNode[] mFriends;
    public GridEdge[] mEdges;

    //Type is the terrain type.
    private GridNodeType mType;
	private List<WeakReference> mEntities;
	
	public GridNode(Vector3 world_pos, int grid_pos) {
		mWorldPosition = world_pos;
		mGridPosition = grid_pos;
		mType = GridNodeType.NORMAL;
		// Both arrays are indexed by (int)GridFriendDir. Slots for missing neighbours at the grid
		// edges stay null.
		mFriends = new GridNode[(int)GridFriendDir.COUNT];
		mEdges = new GridEdge[(int)GridFriendDir.COUNT];
		mEntities = new List<WeakReference>();
	}

	#region Index Functions
    public void SetFriend(GridFriendDir dir, GridNode node) {
        mFriends[(int)dir] = node;
        // node must not be null, because its GridPosition becomes the edge target.
        mEdges[(int)dir] = new GridEdge(mGridPosition, node.GridPosition);
	}

    public GridNode GetFriend(GridFriendDir dir) {
        return mFriends[(int)dir];
	}

    public GridNode[] GetFriends() {
        // Returns the live array including null slots, so callers must skip nulls.
        return mFriends;
	}

    public GridEdge GetEdge(GridFriendDir dir) {
        return mEdges[(int)dir];
    }
    #endregion


    #region Accessor Functions
    public Vector3 WorldPosition {
        get { return mWorldPosition; }
    }

    public int GridPosition {
        get { return mGridPosition; }
    }

    public GridNodeType Type {
        get { return mType; }
        set { mType = value; }
    }
    #endregion
	
	/// <summary>
	/// Path weight for each type. Bridges (GROUND_OBJECT) cost the same as open ground, and BLOCKED
	/// costs 99999.
	/// </summary>
	public float GetCost() {	
		switch(mType) {
			case GridNodeType.NORMAL:
            case GridNodeType.GROUND_OBJECT:
				return 1.0f;
			case GridNodeType.MAP_OBJECT:
				return 100.0f;
			case GridNodeType.WATER:
				return 1000.0f;
			case GridNodeType.BLOCKED:
				return 99999.0f;
			default:
				return 1.0f;
		}
	}
	
	public void AddEntity(MapEntity entity) {
		mEntities.Add (new WeakReference(entity));
	}
	
	public void Occupied(MapEntity entity) {
		if(Type == GridNodeType.NORMAL) {
			Type = GridNodeType.MAP_OBJECT;
		}
		
		RaycastHit hit;
		// A NORMAL neighbour is claimed when an upward ray from y 0 at its spot hits a collider
		// with the entity's name; it then takes the entity and recurses. The recursion ends
		// because a node turns MAP_OBJECT before its neighbours are checked, and only NORMAL nodes
		// are visited.
		for(int i = 0; i < mFriends.Length; i++) {
			GridNode node = GetFriend((GridFriendDir)i);
			if(node != null && node.Type == GridNodeType.NORMAL) {
				Vector3 v = node.WorldPosition;
				v.y = 0;
                if(Physics.Raycast(v, Vector3.up, out hit, 100) && hit.collider != null && entity != null && hit.collider.name == entity.name) {
						node.AddEntity(entity);
						node.Occupied(entity);
                }
			}
		}
	}
	
	public void RemoveEntity(MapEntity entity) {
		for(int i = 0; i < mEntities.Count; i++) {
			// Dead references found before the match are pruned along the way; the first match
			// ends the search.
			if(mEntities[i].Target as MapEntity == entity) {
				mEntities.RemoveAt(i);
				--i;
				return; //Found entity and removed
			} else if(mEntities[i].Target == null) {
				//Invalid reference
				mEntities.RemoveAt(i);
				--i;
			}
		}
	}
	
	public void CleanEntityList() {
		for(int i = 0; i < mEntities.Count; i++) {
			if(mEntities[i].Target == null) {
				// Stepping i back after RemoveAt keeps the element that moved into slot i from
				// being skipped.
				mEntities.RemoveAt(i);
				--i;
			}
		}
	}
   
}

public class GridEdge {
	public int mFrom; //GridPosition of Node.
	public int mTo;
	
	public GridEdge(int from, int to) {
		mFrom = from;
		mTo = to;
	}
    
}
