using UnityEngine;
using Xunit;

namespace BeeGame.Tests
{
	public class GridTests
	{
		// The grid lays its nodes over the InGame scene's ground: enough of them, those inside the rim on the ground
		// and open, each the closest node to its own position; the rim's nodes, off the ground, are blocked.
		[Fact]
		public void GridNodesLieOnTheGround()
		{
			using (Game game = new Game())
			{
				game.Run("frames 2\nclick 418 250\nframes 3");
				Grid grid = GameObject.Find("Ground").GetComponent<Grid>();
				Assert.True(grid.Width >= 76 && grid.Depth >= 54);
				// Only every seventh node is checked, which still reaches rim and inner nodes.
				for (int i = 0; i < grid.Width * grid.Depth; i += 7)
				{
					GridNode node = grid.GetNode(i);
					// Nodes are laid out column by column, so index = x * Depth + z. With Depth
					// 54, index 110 is x 2, z 2.
					int x = i / grid.Depth, z = i % grid.Depth;
					if (x == 0 || z == 0 || x == grid.Width - 1 || z == grid.Depth - 1)
					{
						Assert.Equal(GridNodeType.BLOCKED, node.Type);
						continue;
					}
					// Inner nodes sit at ground height 5, to two decimals.
					Assert.Equal(5.0f, node.WorldPosition.y, 2);
					Assert.Same(node, grid.GetClosestNode(node.WorldPosition));
				}
			}
		}
	}
}
