/*
 * Loads the product catalogue from an XML text resource into a list when the component wakes, then
 * answers lookups by category, menu, ID and type. LoadProductCategory reads a category ID and
 * every Product element under one path. For each element it builds the Product subclass named by
 * the numeric Type attribute, and it tracks the largest category size. Instance creates a
 * persistent manager on demand.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ProductManager : MonoBehaviour {
    private static ProductManager mInstance;
    private List<Product> mProductList;
    private int mMaximumItemsInCategory;

    public static ProductManager Instance {
        get {
            if (mInstance == null) {
                CreateProductManager();
            }
            return mInstance;
        }
    }

    public int NumberOfProducts {
        get {
            return mProductList.Count;
        }
    }

    public int MaximumItemsInCategory {
        get {
            return mMaximumItemsInCategory;
        }
    }

    #region MonoBehaviour Functions
    private void Awake() {
        if (mInstance == null) {
            mInstance = FindObjectOfType(typeof(ProductManager)) as ProductManager;
            if (mInstance == null) {
                CreateProductManager();
            }
        }

        DontDestroyOnLoad(transform.gameObject);

        mProductList = new List<Product>();
        mMaximumItemsInCategory = 0;

        LoadProducts();
    }

    private void Start() {

    }

    private void Update() {

    }
    #endregion

    private static void CreateProductManager() {
        GameObject productManager = new GameObject("ProductManager");
        mInstance = productManager.AddComponent<ProductManager>();
    }

    private void LoadProducts() {
        XmlDocument doc = new XmlDocument();
        // With no resolver, the parser fetches no external documents such as DTDs.
        doc.XmlResolver = null;

        TextAsset productsXmlFile = Resources.Load("Products") as TextAsset;
        string XMLText = productsXmlFile.text;

        doc.LoadXml(XMLText);

		LoadProductCategory(doc, "/Products/Hive_Products/");
    }

    private bool LoadProductCategory(XmlDocument doc, string parentPath) {
        // Because parentPath ends in a slash, this selects the category element's CategoryID
        // attribute. A missing attribute leaves the ID at 0.
        XmlNode node = doc.SelectSingleNode(parentPath + "@CategoryID");
        int categoryID = 0;

        if (node != null) {
            categoryID = int.Parse(node.Value);
        }

        // The path now contains "//", the XPath descendant step, so it picks up Product elements
        // at any depth below the category, not just direct children.
        String path = parentPath + "/Product";
        XmlNodeList productTypeList = doc.SelectNodes(path);

        int itemCount = productTypeList.Count;

        if (itemCount <= 0) {
            return false; //exit
        }

        // Keeps the largest count seen across all categories loaded so far.
        if (itemCount > mMaximumItemsInCategory) {
            mMaximumItemsInCategory = itemCount;
        }

        for (int j = 0; j < itemCount; j++) {
            node = productTypeList[j];
            // Type must be numeric or int.Parse throws. Values outside the three cases build a
            // base Product.
            ProductType type = (ProductType)(int.Parse(node.Attributes["Type"].Value));
            Product p;
            switch (type) {
                case ProductType.PT_APPLICATION:
                    p = new ApplicationProduct(node, categoryID);
                    break;
                case ProductType.PT_PLACEMENT:
                    p = new PlacementProduct(node, categoryID);
                    break;
                case ProductType.PT_HIVE_UPGRADE:
                    p = new HiveUpgradeProduct(node, categoryID);
                    break;
                default:
                    p = new Product(node, categoryID);
                    break;
            }
            mProductList.Add(p);
        }

        return true;
    }

    public Product[] GetProductsByCategory(Category category) {
        // FindAll builds a new list on each call, so the returned array can be changed without
        // touching the catalogue.
        return mProductList.FindAll(product => product.CategoryID == (int)category).ToArray();
    }

    public Product[] GetProductsByMenu(Menu menu) {
        return mProductList.FindAll(item => item.ParentMenu == menu).ToArray();
    }

    public Product GetProductByID(int productID) {
        return mProductList.Find(product => product.ProductID == productID);
    }
	
	public ApplicationProduct GetApplicationProduct(int productID) {
		// Find returns null when nothing matches, and the cast passes the null through. A missing
		// ID or a product of another type therefore yields null.
		return (ApplicationProduct) mProductList.Find(
			product => product.ProductID == productID && 
			product.TypeOfProduct == ProductType.PT_APPLICATION);
	}
	
	
	public HiveUpgradeProduct GetUpgradeProduct(int productID) {
		return (HiveUpgradeProduct) mProductList.Find(
			product => product.ProductID == productID && 
			product.TypeOfProduct == ProductType.PT_HIVE_UPGRADE);
	}
}
