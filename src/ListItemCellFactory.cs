/*
 * Base for components that create and size table cells for the item types they declare.
 * ItemListController sends rows to them by type and sets itemListController in its Awake.
 */
using UnityEngine;
using Prinovio;

public abstract class ListItemCellFactory : MonoBehaviour
{
	public ItemListController itemListController { get; set; }

	public abstract ListItemModel.Type[] handledItemTypes {get;}
	public abstract float GetHeightForListItem(int row);
	public abstract TableViewCell GetCellForListItem(int row);

	public virtual void PostProcessItemList()
	{
	}
}
