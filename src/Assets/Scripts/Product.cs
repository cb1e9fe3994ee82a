using System;
using System.Globalization;
using System.Xml;

// An item of the store, read from a <Product> node of the Products document (Resources/Products.xml).
// The ProductManager keeps one of these for each product; the derived classes add what their kind of product needs.
public class Product {
    protected int mProductID;
    protected ProductType mTypeOfProduct;
    protected int mCategoryID;
    protected Menu mParentMenu;
    protected string mName;
    protected string mDescription;
    protected string mImage;        // texture name in Resources
    protected string mSmallImage;   // texture name in Resources, shown when no more can be bought
    protected float mPrice;
    protected float mSetupTime;     // seconds the bee keeper (or the construction) takes to set it up

    // <Product Type="" ID="" Menu="" Name="" Description="" Image="" SmallImage="" Price="" SetupTime=""/>
    public Product(XmlNode node, int categoryID) {
        mProductID = int.Parse(node.Attributes["ID"].Value);
        mTypeOfProduct = (ProductType)(int.Parse(node.Attributes["Type"].Value));
        mCategoryID = categoryID;
        mParentMenu = (Menu)(int.Parse(node.Attributes["Menu"].Value));
        mName = node.Attributes["Name"].Value;
        mDescription = node.Attributes["Description"].Value;
        mImage = node.Attributes["Image"].Value;
        mSmallImage = node.Attributes["SmallImage"].Value;
        mPrice = float.Parse(node.Attributes["Price"].Value, CultureInfo.InvariantCulture);
        mSetupTime = float.Parse(node.Attributes["SetupTime"].Value, CultureInfo.InvariantCulture);
    }

    // Copies another product.
    protected Product(Product product) {
        mProductID = product.mProductID;
        mTypeOfProduct = product.mTypeOfProduct;
        mCategoryID = product.mCategoryID;
        mParentMenu = product.mParentMenu;
        mName = product.mName;
        mDescription = product.mDescription;
        mImage = product.mImage;
        mSmallImage = product.mSmallImage;
        mPrice = product.mPrice;
        mSetupTime = product.mSetupTime;
    }

    // For the derived classes that fill the fields themselves (loading a saved game).
    protected Product() {
    }

    public int ProductID {
        get {
            return mProductID;
        }
    }

    public ProductType TypeOfProduct {
        get {
            return mTypeOfProduct;
        }
    }

    public int CategoryID {
        get {
            return mCategoryID;
        }
    }

    public Menu ParentMenu {
        get {
            return mParentMenu;
        }
    }

    public string Name {
        get {
            return mName;
        }
    }

    public string Description {
        get {
            return mDescription;
        }
    }

    public string Image {
        get {
            return mImage;
        }
    }

    public string SmallImage {
        get {
            return mSmallImage;
        }
    }

    public float Price {
        get {
            return mPrice;
        }
    }

    public float SetupTime {
        get {
            return mSetupTime;
        }
    }
}
