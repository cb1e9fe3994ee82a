/*
 * Marks the Ground grid's nodes under static scenery as occupied when the object starts. Houses
 * cover the nodes under their own renderer's bounds. Pine trees, maple trees and fences cover
 * those under every child renderer, plus the node under their transform, which becomes their
 * current node. COUNT occupies only the node under the transform, and types without a case occupy
 * nothing.
 */
using UnityEngine;

public class StaticMapEntity : MapEntity
{
    public StaticMapEntityTypes mType;


    public StaticMapEntity()
    {

    }

    public void Start()
    {
        if (mType == StaticMapEntityTypes.COUNT)
        {
            mType = StaticMapEntityTypes.COUNT;
        }

        Grid grid = GameObject.Find("Ground").GetComponent<Grid>();

        CurrentGrid = grid;

        switch (mType)
        {
            case StaticMapEntityTypes.House:
                {

                    Vector3 min = this.renderer.bounds.min;
                    min.y = 20.0f;

                    Vector3 max = this.renderer.bounds.max;
                    max.y = 20.0f;

                    Vector3 minXMaxZ = new Vector3(max.x, 20.0f, min.z);
                    Vector3 maxXMinZ = new Vector3(min.x, 20.0f, max.z);

                    // The footprint is sampled every 32 units along x and z at height 20, using
                    // the bounds corners (max.x, min.z) and (min.x, max.z) as edge directions.
                    Vector3 directionIncX = (minXMaxZ - min).normalized * 32.0f;
                    Vector3 directionIncZ = (maxXMinZ - min).normalized * 32.0f;

                    Vector3 pos = min;

                    float zNum = (maxXMinZ - min).magnitude / 32.0f;
                    float xNum = (minXMaxZ - min).magnitude / 32.0f;


                    // The float counts give partial cells a sample: bounds of 70 by 64 units give
                    // 3 columns (70 / 32 = 2.19) and 2 rows, so 6 samples, and neighbouring
                    // samples may land on the same node.
                    for (int j = 0; j < zNum; j++)
                    {
                        pos = min + directionIncZ * j;
                        for (int i = 0; i < xNum; i++)
                        {
                            GridNode node = grid.GetClosestNode(pos);
                            node.Occupied(this);
                            pos += directionIncX;
                        }
                    }


                } break;
            case StaticMapEntityTypes.Pine_Tree:
            case StaticMapEntityTypes.Maple_Tree:
            case StaticMapEntityTypes.Fence:

                Renderer[] renderers = GetComponentsInChildren<Renderer>();

                foreach (Renderer rend in renderers)
                {

                    Vector3 min = rend.bounds.min;
                    min.y = 20.0f;

                    Vector3 max = rend.bounds.max;
                    max.y = 20.0f;

                    Vector3 minXMaxZ = new Vector3(max.x, 20.0f, min.z);
                    Vector3 maxXMinZ = new Vector3(min.x, 20.0f, max.z);

                    Vector3 directionIncX = (minXMaxZ - min).normalized * 32.0f;
                    Vector3 directionIncZ = (maxXMinZ - min).normalized * 32.0f;

                    Vector3 pos = min;

                    float zNum = (maxXMinZ - min).magnitude / 32.0f;
                    float xNum = (minXMaxZ - min).magnitude / 32.0f;


                    for (int j = 0; j < zNum; j++)
                    {
                        pos = min + directionIncZ * j;
                        for (int i = 0; i < xNum; i++)
                        {
                            GridNode node = grid.GetClosestNode(pos);
                            node.Occupied(this);
                            pos += directionIncX;
                        }
                    }

                }

                // Unlike houses, these also take the node under their pivot as CurrentNode, which
                // adds them to that node's entity list.
                CurrentNode = grid.GetClosestNode(this.transform.position);
                CurrentNode.Occupied(this);
            break;
            case StaticMapEntityTypes.COUNT:

                CurrentNode = grid.GetClosestNode(this.transform.position);
                CurrentNode.Occupied(this);
            break;
        }
    }
}
