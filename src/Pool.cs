/*
 * Generic object pool: items tracks every object the pool created or still owns, and freeItems is
 * a stack of those ready to hand out. GetFreeItem pops a free one or creates one through
 * createItemAction, FlagFreeItem returns one unless the stack is at queueLimit, and FreeAll marks
 * all tracked items free. New IPooleable items are given this pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class Pool<T> {

	protected readonly List<T> items = new List<T>();
	protected Stack<T> freeItems = new Stack<T>();
	
	protected readonly Func<T> createItemAction;
	protected readonly Action<T> postFreeItemAction;
	public int? queueLimit;

	public Pool(Func<T> createItemAction, Action<T> postFreeItemAction = null) : this(null, createItemAction, postFreeItemAction){
	}

	public Pool(int? queueLimit, Func<T> createItemAction, Action<T> postFreeItemAction = null) {
		this.createItemAction = createItemAction;
		this.queueLimit = queueLimit;
		this.postFreeItemAction = postFreeItemAction;
	}

	public virtual bool FlagFreeItem(T item) {
		if(!queueLimit.HasValue || freeItems.Count < queueLimit.Value) {
			freeItems.Push(item);
			return true;
		} else {
			if(items.Contains(item)) {
				items.Remove(item);
			}
			return false;
		}
	}

	public virtual List<T> Preload(int count) {
		List<T> list = new List<T>(count);
		T item = default(T);
		for(int i = 0; i < count; i++) {
			item = createItemAction();
			if(item is IPooleable) {
				((IPooleable) item).SetPool(this);
			}
			freeItems.Push(item);
			items.Add(item);
			list.Add(item);
		}
		return list;
	}

	public virtual T GetFreeItem() {
		T item = default(T);
		// Pops until a non-null item turns up; only when the stack is empty and nothing usable was
		// found is a new item made.
		for(; freeItems.Count > 0 && item == null; item = freeItems.Pop());
		if(freeItems.Count == 0 && item == null) {
			item = createItemAction();
			if(item is IPooleable) {
				((IPooleable) item).SetPool(this);
			}
			items.Add(item);
		}
		return item;
	}
	
	public List<T> Items {
		get { return items; }
	}
	
	public void Clear() {
		items.Clear();
		freeItems.Clear();
	}

	public void FreeAll() {
		freeItems = new Stack<T>(items.ToList());
	}
}
