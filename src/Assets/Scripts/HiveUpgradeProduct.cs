using System;
using System.Xml;

// A product the bee keeper adds to a hive for good: a super (one more hive size) and/or new bees.
// Used by BeeKeeperUpgradeHiveState.
public class HiveUpgradeProduct : Product {
    private bool mAddSuperToHive;
    private int mNumberWorkerBees;
    private int mNumberGuardBees;
    private int mNumberQueenBees;
    private BeeType mQueenType;

    // <Product Type="2" ... AddSuper="" Workers="" Guards="" Queens="" QueenType=""/>
    public HiveUpgradeProduct(XmlNode node, int categoryID)
        : base(node, categoryID) {
        mAddSuperToHive = bool.Parse(node.Attributes["AddSuper"].Value);
        mNumberWorkerBees = int.Parse(node.Attributes["Workers"].Value);
        mNumberGuardBees = int.Parse(node.Attributes["Guards"].Value);
        mNumberQueenBees = int.Parse(node.Attributes["Queens"].Value);
        mQueenType = (BeeType)(int.Parse(node.Attributes["QueenType"].Value));
    }

    public bool AddSuperToHive {
        get {
            return mAddSuperToHive;
        }
    }

    public int NumberWorkerBees {
        get {
            return mNumberWorkerBees;
        }
    }

    public int NumberGuardBees {
        get {
            return mNumberGuardBees;
        }
    }

    public int NumberQueenBees {
        get {
            return mNumberQueenBees;
        }
    }

    public BeeType QueenType {
        get {
            return mQueenType;
        }
    }
}
