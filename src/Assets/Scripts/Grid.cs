/*
 * Builds a grid of GridNode objects over the child "Terrain" object when the component wakes, then
 * maps world positions back to nodes. Awake sizes the grid from the terrain bounds and casts a ray
 * at each cell to find its height and GridNodeType. It links each node with the neighbours built
 * before it, so every link ends up two-way. GetClosestNode and GetClosestEmptyNode reverse the
 * same placement formula, and the second one also searches outward through node friends.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Grid : MonoBehaviour {
	//Grid
	/*
	 * N
	 * NE    NW
	 * SE    SW
	 * S
	 */
    private GridNode[] mNodes;

    /// <summary>
    /// Column count (x) and cells per column (y), each the terrain size divided by 32 and
    /// truncated; a terrain 1000 wide gives 31 columns. A node's array index is x * mDepth + y.
    /// </summary>
    private int mWidth;
    private int mDepth;
	
	private Vector3 world_start; //top left most node of grid.
	
	public void Awake() {
		GameObject terrain = gameObject.transform.FindChild("Terrain").gameObject;
		Vector3 size = terrain.renderer.bounds.size;
		mWidth = (int)(size.x / 32);
		mDepth = (int)(size.z / 32);
		world_start = gameObject.transform.position - (size * 0.5f) + new Vector3(225, 0, 0);
		Debug.Log ("[Grid::Awake()][Width: " + mWidth + " | Depth: " + mDepth + "]");
		mNodes = new GridNode[mWidth * mDepth];
   		int index = 0;
		int friendIndex = 0;
		bool even_row = false;
		bool grounded = true;
		GameObject[] bridges = GameObject.FindGameObjectsWithTag("Bridge");
		#region ground assignment
		for(int x = 0; x < mWidth; x++) {
			for(int y = 0; y < mDepth; y++) {
				index = x * mDepth + y;
				even_row = (x % 2 == 1);
				grounded = true;
				// Cells are 32 units apart, and odd columns are shifted 16 along z to stagger
				// them. Rays start at height 400 and are 600 long, so they reach down to y = -200.
				Vector3 target = new Vector3(world_start.x + (x * 32), 400, world_start.z + (y * 32) + (even_row ? 16 : 0));
				Ray ray = new Ray(target, Vector3.down);
				RaycastHit hit;
				hit = new RaycastHit();
				bool foundOffBridge = false;
				// Bridges are tested first. The first bridge hit puts the node 5 above the bridge
				// and clears grounded, which later makes the node GROUND_OBJECT.
				foreach(GameObject go in bridges) {
					ray = new Ray(target, Vector3.down);
					hit = new RaycastHit();
					if(go.collider.Raycast(ray, out hit, 600)) {
						foundOffBridge = true;
						target.y = hit.point.y + 5;
						grounded = false;
						break;
					}
				}
				ray = new Ray(target, Vector3.down);
				hit = new RaycastHit();
				if(!foundOffBridge && gameObject.collider.Raycast(ray, out hit, 600)) {
					target.y = hit.point.y + 5;
				} else if(!foundOffBridge) {
					// With no hit on a bridge or on the grid's own collider the node goes to
					// -2000, which becomes BLOCKED; a node at -10 or lower becomes WATER.
					target.y = -2000;
				}
				
				mNodes[index] = new GridNode(target, index);
				if(target.y <= -2000) {
					mNodes[index].Type = GridNodeType.BLOCKED;
				} else if(target.y <= -10) {
					mNodes[index].Type = GridNodeType.WATER;
				} else if(!grounded) {
					mNodes[index].Type = GridNodeType.GROUND_OBJECT;
				}
				
				//SetNeighbors
				if(x > 0) {	
					//If in a even row
					if(even_row) {
						// Only earlier columns and earlier cells exist yet, so each node links to
						// them and also sets the reverse link. Column x - 1 is already complete,
						// so its y + 1 cell exists. In shifted columns the west neighbours are
						// (x-1, y) and (x-1, y+1); in unshifted columns they are (x-1, y-1) and
						// (x-1, y).
						friendIndex = (x - 1) * mDepth + y;
						
						mNodes[index].SetFriend(GridFriendDir.SOUTH_WEST, mNodes[friendIndex]);
						mNodes[friendIndex].SetFriend(GridFriendDir.NORTH_EAST, mNodes[index]);
						
						if(y + 1 < mDepth) {
							friendIndex = (x - 1) * mDepth + (y + 1);
							
							mNodes[index].SetFriend(GridFriendDir.NORTH_WEST, mNodes[friendIndex]);
							mNodes[friendIndex].SetFriend(GridFriendDir.SOUTH_EAST, mNodes[index]);
						}
					} else {
						if(y > 0) {
							friendIndex = (x - 1) * mDepth + (y - 1);
							
							mNodes[index].SetFriend(GridFriendDir.SOUTH_WEST, mNodes[friendIndex]);
							mNodes[friendIndex].SetFriend(GridFriendDir.NORTH_EAST, mNodes[index]);
						}
						friendIndex = (x - 1) * mDepth + y;
						
						mNodes[index].SetFriend(GridFriendDir.NORTH_WEST, mNodes[friendIndex]);
						mNodes[friendIndex].SetFriend(GridFriendDir.SOUTH_EAST, mNodes[index]);
					}
				}
				if(y > 0) {
					friendIndex = x * mDepth + (y - 1);
					
					mNodes[index].SetFriend(GridFriendDir.SOUTH, mNodes[friendIndex]);
					mNodes[friendIndex].SetFriend(GridFriendDir.NORTH, mNodes[index]);
				}
			}
		}
		#endregion
	}
	
	public void Update() {
	}
	
    public GridNode GetNode(int i) {
		if(i < 0 || i >= mNodes.Length) {
			return null;	
		} else {
        	return mNodes[i];
		}
    }
	
	public GridNode GetClosestNode(Vector3 pos) {
		int x0 = (int) pos.x; 
		int y0 = (int) pos.z;
		
		// x is taken as an absolute distance, so only the upper bound needs clamping.
		int x = Mathf.Abs (Mathf.RoundToInt((x0 - world_start.x) / 32f));
		if(x >= mWidth) {
			x = mWidth - 1;
		}
		
		bool even_row = x % 2 == 1;
		// The subtraction is done in ints, so dividing by 32 truncates before RoundToInt runs. The
		// result can't go below 0, because at most 16 is subtracted. Example: start z 0 and pos z
		// 50 in an odd column give (50 - 16) / 32 = 1.
		int y = Mathf.RoundToInt ((Mathf.Abs ((int)world_start.z - y0) - (even_row ? 16 : 0)) / 32);
		if(y >= mDepth) {
			y = mDepth - 1;
		}
		int index = x * mDepth + y;
		
		return mNodes[index];
	}
	
	//Find closest node that is not occupied
	public GridNode GetClosestEmptyNode(Vector3 pos, GridNode old) {
		int x0 = (int) pos.x; 
		int y0 = (int) pos.z;
		
		int x = Mathf.Abs (Mathf.RoundToInt((x0 - world_start.x) / 32f));
		if(x >= mWidth) {
			x = mWidth - 1;
		}
		
		bool even_row = x % 2 == 1;
		int y = Mathf.RoundToInt ((Mathf.Abs ((int)world_start.z - y0) - (even_row ? 16 : 0)) / 32);
		if(y >= mDepth) {
			y = mDepth - 1;
		}
		int index = x * mDepth + y;
		
		GridNode node = mNodes[index];
		// Breadth-first search that starts with the node itself. Each node that isn't acceptable
		// queues its unvisited, non-null friends, leaving out old. If the queue runs dry, the last
		// node examined is returned even when it isn't NORMAL.
		if(node.Type != GridNodeType.NORMAL || node == old) {
			//Need to find alternate spot
			LinkedList<GridNode> queue = new LinkedList<GridNode>();
			LinkedList<GridNode> touched = new LinkedList<GridNode>();
			queue.AddLast(node);
			touched.AddLast(node);
			while((node.Type != GridNodeType.NORMAL || node == old) && queue.Count > 0) {
				node = queue.First.Value;
				queue.RemoveFirst();
				if(node.Type != GridNodeType.NORMAL || node == old) {
					foreach(GridNode n in node.GetFriends()) {
						if(n != null && n != old && !touched.Contains(n)) {
							queue.AddLast(n);
							touched.AddLast(n);
						}
					}
				}
			}
		}
		return node;
	}

	void OnMouseDown() {
		SelectionManager.SendResponse(this);
	}
    #region Accessor Functions
    public int Width {
        get { return mWidth; }
    }
    public int Depth {
        get { return mDepth; }
    }
    #endregion
}
