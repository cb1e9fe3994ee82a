using System;
using System.Xml;

// A product the player puts on the map (a hive, a water source): InGame.BuildItem makes the object named by ItemToPlace.
public class PlacementProduct : Product {
    private string mItemToPlace;    // "Hive", "Water" or "Flower"

    // <Product Type="0" ... ItemToPlace=""/>
    public PlacementProduct(XmlNode node, int categoryID)
        : base(node, categoryID) {
        mItemToPlace = node.Attributes["ItemToPlace"].Value;
    }

    public string ItemToPlace {
        get {
            return mItemToPlace;
        }
    }
}
