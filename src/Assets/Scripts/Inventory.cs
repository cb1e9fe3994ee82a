/*
 * Keeps a list of product ID and count pairs: adding merges the counts for the same ID, and using
 * an item decrements its count.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public struct PlayerItem {
    public int mProductID;
    public int mNumOnHand;
    public PlayerItem(int productID, int number) {
        mProductID = productID;
        mNumOnHand = number;

    }

    public override string ToString() {
        return String.Format("{0} of {1}", mNumOnHand, mProductID);
    }

}

[System.Serializable]
public class Inventory{
    private List<PlayerItem> mInventoryList;

    public Inventory() {
        mInventoryList = new List<PlayerItem>();
    }

    //Add 'number of' items, 
    public void AddItem(int productID, int number) {
        if (mInventoryList.Exists(pi => pi.mProductID == productID)) {
            //Already contains item
            PlayerItem currentItem = mInventoryList.Find(pi => pi.mProductID == productID);

            // PlayerItem is a struct, so Find returned a copy. The old entry is removed and the
            // updated copy added again, which moves it to the end of the list.
            mInventoryList.Remove(currentItem);

            currentItem.mNumOnHand += number;
            mInventoryList.Add(currentItem);

        } else {
            mInventoryList.Add(new PlayerItem(productID, number));
        }
    }

    #region Has
    public bool HasItemsInInventory() {
        return mInventoryList.Count > 0;
    }

    public bool HasItem(int productID) {
        return mInventoryList.Exists(
                (pi => (pi.mProductID == productID && pi.mNumOnHand > 0)));
    }
    #endregion

    public void UseItem(int productID) {
        PlayerItem item = mInventoryList.Find(itemToFind => itemToFind.mProductID == productID);
        bool removed = mInventoryList.Remove(item);
        item.mNumOnHand--;

        // An entry whose count reaches 0 is dropped, so using the last remaining item removes the
        // entry.
        if(removed && item.mNumOnHand > 0) { mInventoryList.Add(item); }
    }
    
}
