using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Defines a node that is in a queue
/// </summary>
public struct PathingQueueNode
{
	public GridNode mObject;
	public float mScore;
	public PathingQueueNode(ref GridNode obj, float score)
	{
		mObject = obj;
		mScore = score;
	}
}
/// <summary>
/// Defines a pathing queue of nodes
/// </summary>
public class PathingQueue
{
	private LinkedList<PathingQueueNode> mObjects;
	public PathingQueue()
	{
		mObjects = new LinkedList<PathingQueueNode>();
	}
	/// <summary>
	/// Keeps entries sorted by ascending score. A new entry goes after any entries with an equal
	/// score, so equal scores come out in the order they were pushed. A null node is ignored.
	/// </summary>
	public void push(ref GridNode node, float score)
	{
		if (node == null)
			return;

		if (Empty())
		{
			mObjects.AddLast(new PathingQueueNode(ref node, score));
		}
		else
		{
			bool inserted = false;
			for (LinkedListNode<PathingQueueNode> elem = mObjects.First;
				elem != null;
				elem = elem.Next)
			{
				if (elem.Value.mScore > score)
				{
					mObjects.AddBefore(elem, new PathingQueueNode(ref node, score));
					inserted = true;
					break;
				}
			}
			
			if (!inserted)
			{
				mObjects.AddLast(new PathingQueueNode(ref node, score));
			}
		}
	}
	/// <summary>
	/// Takes the lowest-scored node. The queue must not be empty: an empty queue has no First, so
	/// this throws.
	/// </summary>
	public GridNode pop()
	{
		GridNode returnValue = mObjects.First.Value.mObject;
		mObjects.RemoveFirst();
		return returnValue;
	}
	public bool Empty()
	{
		return mObjects.Count <= 0;
	}
	/// <summary>
	/// Removes only the first entry for this node and then re-inserts it at the new score. If the
	/// node is not queued yet, it is simply pushed.
	/// </summary>
	public void ChangeScore(ref GridNode node, float score)
	{
		for (LinkedListNode<PathingQueueNode> elem = mObjects.First;
			elem != null;
			elem = elem.Next)
		{
			if (elem.Value.mObject == node)
			{
				mObjects.Remove(elem);
				break;
			}
		}
		
		push(ref node, score);
	}
}
/// <summary>
/// Pathfinding algorithm that calculate the best path
/// based on the A* pathfinding
/// </summary>
internal class PathFinding
{
	private List<GridNode> mPathList;
	private float[] mGCosts;
	private float[] mFCosts;
	private GridEdge[] mShortesPathTree;
	private GridEdge[] mSearchFrontier;
	
	private GridNode mSource;
	private GridNode mTarget;
	
	public PathFinding (Grid grid, GridNode source, GridNode target)
	{
		mSource = source;
		mTarget = target;

		// All four arrays are indexed by GridNode.GridPosition, so every position must lie in [0,
		// Width * Depth).
		mGCosts = new float[grid.Width * grid.Depth];
		mFCosts = new float[grid.Width * grid.Depth];
		mShortesPathTree = new GridEdge[grid.Width * grid.Depth];
		mSearchFrontier = new GridEdge[grid.Width * grid.Depth];
		
		for (int i = 0; i < mGCosts.Length; ++i)
		{
			mGCosts[i] = 0.0F;		// this holds the cost of the edge that got us to a node
			mFCosts[i] = 0.0F;		// holds the cost of the entire path
			mShortesPathTree[i] = null;	// this holds the final path
			mSearchFrontier[i] = null;	// this is the nodes that have been searched, but already added into the logic flow
		}
		mPathList = new List<GridNode>();
		
		Search(grid);
	}
	
	private void Search(Grid grid)
	{
		// create the prioity queue, and add the source node to the queue
		PathingQueue pq = new PathingQueue();
		pq.push(ref mSource, 0.0F);
		
		// as long as theres things on the queue, keep going!
		while(!pq.Empty())
		{
			// get the first thing on the queue
			GridNode node = pq.pop();
			// get the grid position of the node
			int i = node.GridPosition;
			
			// Popping a node fixes the edge that reached it. The source has no edge, so its entry
			// stays null and ends the walk back.
			mShortesPathTree[i] = mSearchFrontier[i];
			
			// if the node is the path node, break!
			if (node == mTarget)
				break;
			
			// other wise...

			// work on each edge of the node
			GridNode tempNode;
			GridEdge edge;
			for (int j = 0; j < (int)GridFriendDir.COUNT; ++j)
			{
				edge = node.GetEdge((GridFriendDir)j);
				if (edge == null)
					continue;
				
				// keep the path on one level
				tempNode = grid.GetNode(edge.mTo);
				// Neighbours whose world height differs by more than 20 units are never entered.
				if (Mathf.Abs(tempNode.WorldPosition.y - node.WorldPosition.y) > 20.0F)
					continue;
				
				float hCost = Calculate(mTarget, tempNode);
				// Cost so far plus the cost of stepping onto the neighbour. The straight-line
				// distance to the target is added as the heuristic.
				float gCost = mGCosts[i] + tempNode.GetCost();

				int index = tempNode.GridPosition;
				// check is the edge has already been visited
				if ((mSearchFrontier[index] == null) && 
					(mSearchFrontier[i] == null || mSearchFrontier[i].mFrom != index)) // this checks for path doubling
				{
					mFCosts[index] = gCost + hCost;
					mGCosts[index] = gCost;
					
					pq.push(ref tempNode, mFCosts[index]);
					mSearchFrontier[index] =  edge;
				}
				// this checks if the cost was less than what we are checking
				else if ((gCost < mGCosts[index]) && (mShortesPathTree[index] == null))
				{
					if (mSearchFrontier[i] == null || mSearchFrontier[i].mFrom != index) // this checks for path doubling
					{
						mFCosts[index] = gCost + hCost;
						mGCosts[index] = gCost;
						
						pq.ChangeScore(ref tempNode, mFCosts[index]);
						mSearchFrontier[index] = edge;
					}
				}
			}
		}
		
		// destroy any data that is not needed
		mGCosts = null;
		mFCosts = null;
		mSearchFrontier = null;
		pq = null;

		// now we have to translate the full tree to just a single list we can walk down
		if (mTarget != null)
		{
			int index = mTarget.GridPosition;
			int size = 0;
			// Counts the edges from the target back to the source by following mFrom. If the
			// target was never reached, its entry is null and the path is the target alone.
			for (; mShortesPathTree[index] != null; index = mShortesPathTree[index].mFrom, ++size)
			{
			}
			
			index = mTarget.GridPosition;
			
			mPathList.Capacity = size;
			mPathList.Add(mTarget);
			while(mShortesPathTree[index] != null)
			{
				index = mShortesPathTree[index].mFrom;
				mPathList.Add(grid.GetNode(index));
			}
			// The list was built target-first. Reversing it puts the source first and the target
			// last.
			mPathList.Reverse();
		}
		mShortesPathTree = null;
	}
	
	private float Calculate(GridNode s, GridNode t)
	{
		return Vector3.Distance(s.WorldPosition, t.WorldPosition);
	}
	
	public void UpdatePath(GridNode entityNode, GridNode targetEntityNode)
	{
		// Nothing is recomputed when the target is unchanged, even if the entity has moved. The
		// grid is looked up by the object name "Ground".
		if (targetEntityNode == mTarget)
			return;

		mSource = entityNode;
		mTarget = targetEntityNode;
		
		mPathList = new PathFinding(GameObject.Find("Ground").GetComponent<Grid>(), mSource, mTarget).Path;
	}
	
	public List<GridNode> Path{get{return mPathList;}}
}
