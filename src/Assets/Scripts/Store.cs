/*
 * Runs a modal shop screen drawn with immediate-mode GUI in a fixed 1280x720 layout that is scaled
 * to the real screen. Start reads the hive-products category, builds a grid of empty shelf slots
 * sized to the largest category, fills the slots from the products and shows the first product.
 * While visible, OnGUI draws the labels, shelf and buy controls. A shelf click makes that product
 * current and sets the price, and Buy deducts money, hands the product to InGame and closes.
 * Products 1, 2 and 12 switch to their small image once good hives or water reach 24.
 */
using UnityEngine;

// Sets up the structure for each item. These will reside as references in the Shelf structure.
// Gives us direct access to these structures and its components.
struct ShelfItems
{
    public Rect mRect;			// The Rect's for the boxes 
    public bool mActive;		// Is it used
    public Product mDetails;	// data used in rectangle
    public GUIContent mContent;
}

public class Store : MonoBehaviour
{
	private const float SHELF_ITEM_X_OFFSET = 110;
	private const float SHELF_ITEM_Y_OFFSET = -110;
	private const float SHELF_ITEM_X = 455;
	private const float SHELF_ITEM_Y = 237 + 28;
	private const float SHELF_ITEM_Z = 4;
	private const float SHELF_ITEM_HEIGHT = 100;
	private const float SHELF_ITEM_WIDTH = 100;
	private const int ITEMS_PER_ROW = 6;
	
    public GUISkin mStoreSkin;

    bool mIsVisible;

    public Rect mPlayerMoneyRect;
    public Rect mBtnBuyRect;
    public Rect mBtnDoneRect;

    public Rect mBtnHiveProductsRect;
    public Rect mBtnBeeProductsRect;
    public Rect mBtnMiscRect;
    
    public Rect mTotalRect;
    public Rect mSpeechBubbleRect1;
    public Rect mSpeechBubbleRect2;
    public Rect mTitleRect;

    float mCost;

    private Product[] mHiveProducts;
    /// <summary>
    /// One slot for each product a category can hold; slots past the current product list stay
    /// inactive.
    /// </summary>
    private ShelfItems[] mShelfItems;

    private Product mCurrentProduct;
    private Texture mCurrentTexture;
		
	public Store()
	{
		
	}

    void Start()
    {
        // Constructs a Player when GetInstance returns null, so the Player.GetInstance calls below
        // have an instance to read.
        if (Player.GetInstance() == null)
        {
            Player p = new Player();
        }
		
		GetProducts();
        
        CreateShelfItems();
        // InGame reads this maximum after the shelf has been sized from the same value.
        InGame.MAX_PRODUCTS = ProductManager.Instance.MaximumItemsInCategory;
        mCost = 0;
		
        mPlayerMoneyRect = new Rect(980, 35, 300, 64);

        mTotalRect = new Rect( 780, 615, 200, 30);
        mSpeechBubbleRect1 = new Rect(40, 10 + 290, 150, 150);
        mSpeechBubbleRect2 = new Rect(20, 170 + 290, 202, 100);

        mTitleRect = new Rect( 5, 280, 232, 28 );

        mBtnDoneRect = new Rect(26, 619, 141, 58);
        mBtnBuyRect = new Rect(467, 599, 228, 80);

        mBtnHiveProductsRect = new Rect(645, 330, 100, 50);
        mBtnBeeProductsRect = new Rect(645, 410, 100, 50);
        mBtnMiscRect = new Rect(645, 505, 100, 50);

       
        // Requires the hive category to hold at least one product; an empty array throws here.
        mCurrentProduct = mHiveProducts[0];
        DisplayProduct(mCurrentProduct);

        DisplayShelfItems(mHiveProducts);

        mIsVisible = false;
    }

    public bool IsVisible
    {
        get
        {
            return mIsVisible;
        }
        // Only a show re-checks the thresholded images. Hiding, or writing mIsVisible directly as
        // the Done button does, skips this refresh.
        set
        {
            mIsVisible = value;

            if (mIsVisible)
            {
                
                // Each s is a copy of the struct, but mContent refers to a shared GUIContent, so
                // setting its image still changes the slot that gets drawn.
                foreach (ShelfItems s in mShelfItems)
                {
                    if (s.mActive && (((s.mDetails.ProductID == 1 ||
                          s.mDetails.ProductID == 2) &&
                         World.GetInstance().GetNumGoodHives() >= 24) ||
                        (s.mDetails.ProductID == 12 && World.GetInstance().GetNumWater() >= 24)))
                    {
                        s.mContent.image = Resources.Load(s.mDetails.SmallImage, typeof(Texture)) as Texture;
                    }
                }
                Resources.UnloadUnusedAssets();
            }
        }
    }

    void OnGUI()
    {
        if (mIsVisible == false)
            return;

        // Scales the 1280x720 layout coordinates to the real screen size; every Rect in this class
        // is in layout space.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width / 1280f, Screen.height / 720f, 1));
		GUI.skin = mStoreSkin;
		
		GUI.Box(new Rect(0, 0, 1280, 720), string.Empty, "Background");

        DrawMiscLabels();
        DrawShelf();
        DrawAmountControls();

        if (GUI.Button( mBtnDoneRect, "Done", "StoreButton"))
        {
            AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
            Camera.mainCamera.GetComponent<InGame>().UpdateGameSpeed();
            mIsVisible = false;
            SelectionManager.GetInstance().OnGuiModal = false;
        }
		
        if (GUI.tooltip != string.Empty)
        {
            float tooltipX = Input.mousePosition.x * MHGUI.ScreenWidthRatioInverse + 20;
            float tooltipY = (Screen.height - Input.mousePosition.y) * MHGUI.ScreenHeightRatioInverse;

            // Tooltips past the middle of the screen flip to the left of the cursor. For a
            // 10-character tip the label is 136 wide, so x moves left by 176.
            if (tooltipX > 1280 * 0.5f)
            {
                tooltipX -= 6 + GUI.tooltip.Length * 13f + 40;
            }

            GUI.Label(new Rect(tooltipX, tooltipY, 6 + GUI.tooltip.Length * 13f, 32), GUI.tooltip, "Tooltip");
        }
    }

    void DrawMiscLabels()
    {
        GUI.Label(mPlayerMoneyRect, Player.GetInstance().Money.ToString("c2"), "Total");
        GUI.Box(mSpeechBubbleRect1, mCurrentTexture, "Description");

        GUI.Label(mSpeechBubbleRect2, mCurrentProduct.Description, "Description");

        GUI.Label(mTitleRect, mCurrentProduct.Name, "Title");
    }

    void DrawAmountControls()
    {
        // With too little money, the price is drawn red and the button's click result is not used,
        // so clicking it does nothing.
        if (Player.GetInstance().Money < mCost)
        {
            GUI.Label(mTotalRect, "Price: " + mCost.ToString("c2"), "TotalRed");
            GUI.Button(mBtnBuyRect, "Need More Money", "StoreButtonRed");
        }
        else
        {
            GUI.Label(mTotalRect, "Price: " + mCost.ToString("c2"), "Total");
            if (GUI.Button(mBtnBuyRect, "Buy", "StoreButton"))
            {
				// For products 1 and 2 at 24 or more good hives, or product 12 at 24 or more
				// water, Buy plays no sound and buys nothing.
				if ( (((mCurrentProduct.ProductID == 1 || 
				        mCurrentProduct.ProductID == 2) && 
				       World.GetInstance().GetNumGoodHives() >= 24)) ||
					(mCurrentProduct.ProductID == 12 &&
					 World.GetInstance().GetNumWater() >= 24))
					{
					}
					else
                    {
                        AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
                        {
	                        float playerMoney = Player.GetInstance().Money;
	
	                        // Money is checked a second time before the deduction, although the
	                        // outer branch already compared it with mCost.
	                        if (playerMoney >= mCost)
	                        {
	                            Player.GetInstance().Money -= (int)mCost;
	                            Camera.mainCamera.GetComponent<InGame>().UpdateGameSpeed(); //update game speed
	                            Camera.mainCamera.GetComponent<InGame>().OnItemBought(mCurrentProduct);
	                            mIsVisible = false;
	                            SelectionManager.GetInstance().OnGuiModal = false;
	                        }
	                        else
	                        {
	                        }
	                    }
                    }
            }
        }
    }

    void DrawShelf()
    {
        // Converts the mouse to layout space and flips y, because Input.mousePosition starts at
        // the bottom-left while GUI starts at the top-left.
        Vector2 mousePos = new Vector2(Input.mousePosition.x * MHGUI.ScreenWidthRatioInverse, (Screen.height - Input.mousePosition.y) * MHGUI.ScreenHeightRatioInverse);

        for (int i = 0; i < mShelfItems.Length; ++i)
        {
            if (mShelfItems[i].mActive == true)
            {
                // The red box is drawn before the button so it shows behind the hovered slot.
                if (mShelfItems[i].mRect.Contains(mousePos))
                {
                    GUI.Box(mShelfItems[i].mRect, string.Empty, "BackRed");
                }

                if (GUI.Button(mShelfItems[i].mRect, mShelfItems[i].mContent, "Description") )
                {
                    AudioManager.GetInstance().PlaySound(AudioManager.GetInstance().mButtonDown);
                    DisplayProduct(mShelfItems[i].mDetails);
                }
            }

        }
    }

    void CalculateTotal()
    {
        mCost = mCurrentProduct.Price;
    }

    // It's more of a view of a products properties.
    public void DisplayProduct(Product productToDisplay)
    {
        mCurrentProduct = productToDisplay;

        CalculateTotal();
        Texture texture;
		
		 // Thresholded products use SmallImage; all other products use Image.
		 if ((((mCurrentProduct.ProductID == 1 || 
		        mCurrentProduct.ProductID == 2) && 
				World.GetInstance().GetNumGoodHives() >= 24)) ||
			 (mCurrentProduct.ProductID == 12 &&
			  World.GetInstance().GetNumWater() >= 24))
		{
            texture = Resources.Load(productToDisplay.SmallImage, typeof(Texture)) as Texture;
		} 
		else
		{
            texture = Resources.Load(productToDisplay.Image, typeof(Texture)) as Texture;
		}

        // When the load returns null, the previous texture stays on screen.
        if (texture)
        {
            mCurrentTexture = texture;
        }

    }
	
	private void CreateShelfItems()
	{
        // The grid is built only once; later calls keep the existing slots.
        if (mShelfItems != null) return;
		
		int rowCounter = 0;
		int columnCounter = 0;
		int counter = ProductManager.Instance.MaximumItemsInCategory;
		
		mShelfItems = new ShelfItems[counter];
		
		ShelfItems itemToCreate;
		float startPoint = SHELF_ITEM_X;
        float Y = SHELF_ITEM_Y;
        for (var i = 0; i < counter; ++i)
        {
            itemToCreate = new ShelfItems();

            // SHELF_ITEM_Y_OFFSET is negative, so rows go down the screen. Slot 7 sits at row 1,
            // column 1, which gives x 455+110=565 and y 265+110=375.
            itemToCreate.mRect = new Rect(startPoint + (columnCounter * SHELF_ITEM_X_OFFSET), Y - (rowCounter * SHELF_ITEM_Y_OFFSET), SHELF_ITEM_WIDTH, SHELF_ITEM_HEIGHT);
            itemToCreate.mContent = new GUIContent();
            itemToCreate.mActive = false;

            mShelfItems[i] = itemToCreate;

            columnCounter++;
            // A new row starts after every sixth slot, and the column then goes back to 0.
            if ((i + 1) % ITEMS_PER_ROW == 0)
            {
                rowCounter++;
                columnCounter = 0;
            }
        }
	}

    private void DisplayShelfItems(Product[] shelfProducts)
	{
        // Assumes the product list is no longer than mShelfItems; more products than
        // MaximumItemsInCategory would index past the array.
        for (int i = 0; i < shelfProducts.Length; ++i )
        {
			if (((shelfProducts[i].ProductID == 1 || 
			      shelfProducts[i].ProductID == 2) &&
				 World.GetInstance().GetNumGoodHives() >= 24) ||
				 (shelfProducts[i].ProductID == 12 &&
			  World.GetInstance().GetNumWater() >= 24))
			{
				mShelfItems[i].mContent.image = Resources.Load(shelfProducts[i].SmallImage, typeof(Texture)) as Texture;
			}
			else
			{
				mShelfItems[i].mContent.image = Resources.Load(shelfProducts[i].Image, typeof(Texture)) as Texture; 
			}
								
			mShelfItems[i].mContent.tooltip = shelfProducts[i].Name;
            mShelfItems[i].mActive = true;
            mShelfItems[i].mDetails = shelfProducts[i];
        }

        // Turns off the slots left over from a longer product list, so DrawShelf skips them.
        for (int i = shelfProducts.Length; i < mShelfItems.Length; ++i)
        {
            mShelfItems[i].mActive = false;
        }

        // Frees textures that the replaced slot images no longer use.
        Resources.UnloadUnusedAssets();
	}

    private void GetProducts()
    {
		mHiveProducts = ProductManager.Instance.GetProductsByCategory(Category.Cat_Hive_Products);         
    }

}
