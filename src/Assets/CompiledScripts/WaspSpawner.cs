using UnityEngine;
using System.Collections.Generic;

public class WaspSpawner : Spawner
{
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		InGame game = Camera.mainCamera.GetComponent<InGame>();
		// The nest sits at the grid node closest to world point (500, 50, 500).
		GridNode target = game.CurrentGrid.GetClosestNode( new Vector3( 500, 50, 500 ) );
		SetPositionAndNode( target );
	}

	protected override void Spawn( string data )
	{
		List<Flower> flowers = World.GetInstance().GetFlowers();
		// With no flowers the wasp is never created, since its patrol needs at least one.
		if( flowers.Count <= 0 )
		{
			return;
		}

		InGame game = Camera.mainCamera.GetComponent<InGame>();
		Bee spawnee = game.CreateWasp( new BeeSaveData() );

		spawnee.SetPositionAndNode( CurrentNode );

		// Set up commands for Wasp to go to a random subset of flowers.
		// Max 5, fewest 1, up to 3 fewer than the total number of flowers.
		int patrolCount = 5;

		// Check for too few flowers
		if( flowers.Count < 8 )
		{
			// Examples: 6 flowers patrol 3, 4 patrol 1, 8 or more patrol 5. Three or fewer give
			// zero or less, which the next check raises to 1.
			patrolCount = flowers.Count - 3;
		}

		// Always patrol at least 1 flower
		if( patrolCount <= 0 )
		{
			patrolCount = 1;
		}

		// Generate the list of flowers to patrol
		List<Flower> newFlowerList = new List<Flower>( patrolCount );

		// Generate the list of patrol commands
		List<BeeCommand> newTargetList = new List<BeeCommand>( patrolCount );
		int random = 0;
		// patrolCount never exceeds flowers.Count, so the retry loop below always finds an unused
		// flower.
		for( int i = 0; i < patrolCount; i++ )
		{
			// Make sure the list doesn't contain duplicates
			do
			{
				// The upper bound is exclusive, so every index is valid.
				random = Random.Range( 0, flowers.Count );
			}while( newFlowerList.Contains( flowers[random] ) );

			newFlowerList.Add( flowers[random] );
			newTargetList.Add( new BeeCommand( flowers[random], BeeCommandTypes.PATROL ) );
		}

		// Set the global state
		spawnee.SetGlobalState( new WaspGlobalState( spawnee, spawnee.SaveData.mStateMachine, newTargetList ) );
	}
}
