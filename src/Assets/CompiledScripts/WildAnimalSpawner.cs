/*
 * Spawns a bear, possum or raccoon from a numeric type code. The spawn counts toward that animal's
 * metric and starts at a fixed grid node. The animal is then given stats and a health bar, and
 * finally a global state machine aimed at the target it chooses.
 */
using UnityEngine;

public class WildAnimalSpawner : Spawner
{
	public GameObject mBearPrefab;
	public GameObject mPossumPrefab;
	public GameObject mRaccoonPrefab;
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	protected override void Spawn( string data )
	{
		// Instantiate the correct type of animal
		GameObject gameObject = null;
		// data must be the integer value of a WildAnimalType; int.Parse throws on text that is not
		// a number.
		WildAnimalType animalType = (WildAnimalType)int.Parse( data );
		SeasonalStats stat = WildAnimalAttackState.GetMetricType( animalType );
		// SS_NUMBER is the value that means no metric applies, so those spawns are not counted.
		if( stat != SeasonalStats.SS_NUMBER )
		{
			Metrics.GetInstance().IncrementMetricCount( stat );
		}
		switch( animalType )
		{
			case WildAnimalType.WAT_BEAR:
				gameObject = Instantiate( mBearPrefab ) as GameObject;
				break;
			case WildAnimalType.WAT_POSSUM:
				gameObject = Instantiate( mPossumPrefab ) as GameObject;
				break;
			case WildAnimalType.WAT_RACCOON:
				gameObject = Instantiate( mRaccoonPrefab ) as GameObject;
				break;
			default:
				Debug.LogError( "Invalid Animal Type", this );
				break;
		}
		// gameObject is reused below for the health bar, so the animal component is taken from it
		// here first.
		WildAnimal animal = gameObject.GetComponent<WildAnimal>();

		Grid grid = Camera.mainCamera.GetComponent<InGame>().CurrentGrid;
		// Position the animal
		animal.CurrentGrid = grid;
		// The grid must be set before positioning, because the node comes from that grid; the
		// index is 66 * Depth + 27, for example 6627 when Depth is 100.
		animal.SetPositionAndNode( grid.GetNode( 66 * grid.Depth + 27 ) );

		// Set up the animal stats
		animal.SetStats( animalType );

        GameObject mainCam = GameObject.Find("Main Camera");
        InGame igState = mainCam.GetComponent<InGame>();
        // Set up the health bar
        gameObject = Instantiate(igState.mHealthBarGraphic) as GameObject;
		HealthBar healthbar = gameObject.GetComponentInChildren<HealthBar>();
		// Parenting to the animal makes the health bar move with it.
		gameObject.transform.parent = animal.transform;
		animal.HealthGraphic = healthbar;

		// Set up the state machine
		animal.SetGlobalState( new WildAnimalGlobalState( animal, animal.SaveData.mStateMachine, animal.ChooseTarget() ) );
	}
}
