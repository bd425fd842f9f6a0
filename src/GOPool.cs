/*
 * Pool of Unity GameObjects that activates items on checkout and deactivates them on return,
 * destroying returned objects once the free stack is at queueLimit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GOPool : Pool<GameObject> {

	public GOPool(Func<GameObject> createItemAction, Action<GameObject> postFreeItemAction = null) : base(createItemAction, postFreeItemAction) {
	}

	public GOPool(int? queueLimit, Func<GameObject> createItemAction, Action<GameObject> postFreeItemAction = null) : base(queueLimit, createItemAction, postFreeItemAction) {
	}

	public override GameObject GetFreeItem() {
		GameObject itemGO = null;
		// Pops until it reaches an object that is not destroyed; Unity's == treats destroyed
		// objects as null, so those are skipped.
		for(; freeItems.Count > 0 && (itemGO == null || object.ReferenceEquals(itemGO, null)); itemGO = freeItems.Pop());
		if(freeItems.Count == 0) {
			if(itemGO == null || object.ReferenceEquals(itemGO, null)) {
				itemGO = createItemAction();
				items.Add(itemGO);
			}
		}
		itemGO.SetActive(true);
		return itemGO;
	}

	public override bool FlagFreeItem(GameObject item) {
		if(item == null || object.ReferenceEquals(item, null)) {
			return false;
		}
		// Over the limit the object is dropped from items and destroyed instead of kept.
		if(!queueLimit.HasValue || freeItems.Count < queueLimit.Value) {
			freeItems.Push(item);
			item.SetActive(false);
			return true;
		} else {
			if(items.Contains(item)) {
				items.Remove(item);
				GameObject.Destroy(item);
			}
			return false;
		}
	}
}
