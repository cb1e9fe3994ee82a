using System;
using System.Collections.Generic;
using UnityEngine;


//This is attached to the wild animal prefabs (bear, raccoon, possum).
//WildAnimalType decides the stats of the animal: it walks to a player hive,
//breaks into it and steals honey, and goes home when it is beaten or full.
public class WildAnimal : MapEntity
{
	public const float HEALTH_BAR_HEIGHT = 60.0f;    // height of the health bar over the animal
	public const string HONEY_GRAPHIC_NAME = "Honey"; // child shown once the animal has stolen honey

	private WildAnimalType mType;
	private int mHealth;
	private int mMaxHealth;
	private float mHiveDamage;
	private float mHoneyDamage;
	private float mHoneyMaximum;
	private HealthBar mHealthBar;
	
	public WildAnimal()
	{
	}
	
	public WildAnimalType Type
	{
		get
		{
			return mType;
		}
	}
	
	public int Health
	{
		get
		{
			return mHealth;
		}
		set
		{
			mHealth = value;
			UpdateHealthGraphic();
		}
	}
	
	// hive health taken each second of the attack
	public float HiveDamage
	{
		get
		{
			return mHiveDamage;
		}
	}
	
	// honey drops stolen each second once the hive is breached
	public float HoneyDamage
	{
		get
		{
			return mHoneyDamage;
		}
	}
	
	// honey drops the animal takes before it goes home, 0 for no limit
	public float HoneyMaximum
	{
		get
		{
			return mHoneyMaximum;
		}
	}
	
	public HealthBar HealthGraphic
	{
		get
		{
			return mHealthBar;
		}
		set
		{
			mHealthBar = value;
			if (mHealthBar != null)
			{
				mHealthBar.transform.position = transform.position + new Vector3(0.0f, HEALTH_BAR_HEIGHT, 0.0f);
			}
			UpdateHealthGraphic();
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		
		mType = WildAnimalType.WAT_COUNT;
		mHealth = 0;
		mMaxHealth = 0;
		mHiveDamage = 0.0f;
		mHoneyDamage = 0.0f;
		mHoneyMaximum = 0.0f;
		mHealthBar = null;
		
		Graphic = gameObject;
		tag = "WildAnimal";
		UpdateHoneyGraphic(0.0f);
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}
	
	public override void OnMouseUpAsButton()
	{
		if(SelectionManager.GetInstance().TakeFocus(this))
		{
			base.OnMouseUpAsButton();
		}
	}
	
	//Finds an appropriate target: one of the player's hives
	public Hive ChooseTarget()
	{
		List<Hive> list = World.GetInstance().GetPlayerHives();
		if(list.Count <= 0)
		{
			return null;
		}
		
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	
	//Takes health off, never below 0
	public void DamageAnimal(int amount)
	{
		if(amount > mHealth)
		{
			amount = mHealth;
		}
		Health = mHealth - amount;
	}
	
	//Shows the stolen honey on the animal once it has taken some
	public void UpdateHoneyGraphic(float amountStolen)
	{
		Transform honey = transform.FindChild(HONEY_GRAPHIC_NAME);
		if(honey != null)
		{
			honey.gameObject.SetActiveRecursively(amountStolen > 0.0f);
		}
	}
	
	//sets an animal's inital stats
	//The bear is the strongest and empties the hive of honey, the possum steals
	//up to a full jar, the raccoon hurts the hive but takes less honey.
	public void SetStats(WildAnimalType type)
	{
		mType = type;
		
		switch(type)
		{
		case WildAnimalType.WAT_BEAR:
			mMaxHealth = 100;
			mHiveDamage = 5.0f;
			mHoneyDamage = 4.0f;
			mHoneyMaximum = 0.0f;
			break;
		case WildAnimalType.WAT_RACCOON:
			mMaxHealth = 60;
			mHiveDamage = 3.0f;
			mHoneyDamage = 2.0f;
			mHoneyMaximum = Hive.HONEY_DROPS_PER_JAR / 2;
			break;
		case WildAnimalType.WAT_POSSUM:
			mMaxHealth = 40;
			mHiveDamage = 2.0f;
			mHoneyDamage = 2.0f;
			mHoneyMaximum = Hive.HONEY_DROPS_PER_JAR;
			break;
		default:
			break;
		}
		
		Health = mMaxHealth;
	}
	
	private void UpdateHealthGraphic()
	{
		if (mHealthBar != null)
		{
			mHealthBar.UpdateTexture(mHealth, mMaxHealth);
			mHealthBar.ShowConstant = (mHealth != mMaxHealth);
		}
	}
}
