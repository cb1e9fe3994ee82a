using UnityEngine;

public class CritterSpawner : Spawner
{
	public GameObject mBeetlePrefab;
	public GameObject mMitePrefab;

	// data is the CritterType to spawn, as a number: "0" beetle, "1" mite
	protected override void Spawn( string data )
	{
		// Instantiate the correct type of critter
		GameObject gameObject = null;
		CritterType critterType = (CritterType)int.Parse( data );
		switch( critterType )
		{
			case CritterType.CT_BEETLE:
				gameObject = Instantiate( mBeetlePrefab ) as GameObject;
				break;
			case CritterType.CT_MITE:
				gameObject = Instantiate( mMitePrefab ) as GameObject;
				break;
			default:
				Debug.LogError( "Invalid Critter Type", this );
				return;
		}
		Critter critter = gameObject.GetComponent<Critter>();
		critter.CurrentGrid = Camera.mainCamera.GetComponent<InGame>().CurrentGrid;

		// Set up the critter stats
		critter.SetStats( critterType );

		// Find a player hive that has no strip against this critter
		Hive target = critter.ChooseTarget();
		if( target == null )
		{
			Destroy( gameObject );
			return;
		}

		SeasonalStats stat = SeasonalStats.SS_NUM_MITE_ATTACKS;
		if( critterType == CritterType.CT_BEETLE )
		{
			stat = SeasonalStats.SS_NUM_BEETLE_ATTACKS;
		}
		Metrics.GetInstance().IncrementMetricCount( stat );

		// Invade the hive
		target.HiveInvasion( critter );
		critter.SetCurrentState( new CritterAttack( critter, target ) );
	}
}
