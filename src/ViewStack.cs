/*
 * Keeps a navigation history of scene ids with optional data, in a list whose last element is the
 * current view. Push, pop and replace change the top, popToRoot and popToView unwind the stack,
 * and the getters read the top or entries below it. Reads on a stack that is too short log an
 * error through GAManager and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
class ViewData
{
	public string sceneId;
	public object sceneData;
    
	public ViewData(string sceneId, object sceneData)
	{
		this.sceneId = sceneId;
		this.sceneData = sceneData;
	}
}

[Serializable]
public class ViewStack
{
	List<ViewData> stack;

	public ViewStack()
	{
		stack = new List<ViewData>();
	}

	public virtual void pushView(string sceneId, object sceneData)
	{
		stack.Add(new ViewData(sceneId, sceneData));
		App.Instance().log("Push : " + sceneId);
	}
    
	public virtual void replaceView(string sceneId, object sceneData)
	{
		if (stack.Count > 0)
		{
			App.Instance().log("Replace : " + sceneId + " With : " + stack[stack.Count - 1].sceneId);
			// On an empty stack, replace acts as a plain push.
			popView();
		}
		pushView(sceneId, sceneData);
	}

	public virtual void popView()
	{
		if (!ensureLength(1))
			GAManager.logError("Not enough views when tried to popView");
		else
		{
			App.Instance().log("Pop : " + stack[stack.Count - 1].sceneId);
			stack.RemoveAt(stack.Count - 1);
		}
	}

	public virtual void popToRoot()
	{
		if (!ensureLength(1))
			GAManager.logError("Not enough views when tried to popToRoot");
		else
		{
			// Keeps only the bottom entry, data included.
			ViewData root = stack[0];
			stack.Clear();
			stack.Add(root);
		}
	}

	/// <summary>
	/// Pops until oldView is on top; if it is never found, the stack empties and oldView is pushed
	/// with null data. Example: calling it with A on [A, B, C] pops C and B, leaving A on top.
	/// </summary>
	public virtual void popToView(string oldView)
	{
		for (int i = stack.Count - 1; i >= 0; i--)
		{
			if (stack[i].sceneId == oldView)
				return;

			popView();
		}

		pushView(oldView, null);
	}

	public virtual object consumeCurrentViewData()
	{
		if (!ensureLength(1))
		{
			GAManager.logError("Not enough views when tried to consumeCurrentViewData");
			return null;
		}
		else
		{
			object viewData = currentViewData;
			// The data is handed out once; a later read of the same view returns null.
			stack[stack.Count - 1].sceneData = null;
			return viewData;
		}
	}
    
	public virtual object currentViewData
	{
		get
		{
			if (!ensureLength(1))
			{
				GAManager.logError("Not enough views when tried to get currentViewData");
				return null;
			}
			else
				return stack[stack.Count - 1].sceneData;
		}
	}
    
	public virtual string currentView
	{
		get
		{
			if (!ensureLength(1))
			{
				GAManager.logError("Not enough views when tried to get currentView");
				return null;
			}
			else
				return stack[stack.Count - 1].sceneId;
		}
	}
    
	public virtual string previousView
	{
		get
		{
			if (!ensureLength(2))
			{
				GAManager.logError("Not enough views when tried to get previousView");
				return null;
			}
			else
				return stack[stack.Count - 2].sceneId;
		}
	}
    
	/// <summary>
	/// Counts from the top: an n of 1 is the current view and 2 the previous one.
	/// </summary>
	public virtual string getNthLastView(int n)
	{
		if (!ensureLength(n))
		{
			GAManager.logError("Not enough views when tried to get getNthLastView: " + n);
			return null;
		}
		else
			return stack[stack.Count - n].sceneId;
	}

	/// <summary>
	/// Inserts just below the top, so [A, B] becomes [A, X, B] and B stays current.
	/// </summary>
	public virtual void setPreviousView(string view, object data)
	{
		if(!ensureLength(1))
			GAManager.logError("Not enough views when tried to get setPreviousView: " + view);
		else
			stack.Insert(stack.Count - 1, new ViewData(view, data));
	}
    
	public virtual int stackCount
	{
		get
		{
			return stack.Count;
		}
	}
    
	bool ensureLength(int length)
	{
		return (stack.Count >= length);
	}

	public virtual void clear()
	{
		stack.Clear();
		App.Instance().log("View stack cleared!");
	}
    
	/// <summary>
	/// Lists entries top first, one per line, with data appended after a comma when present.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = stack.Count - 1; i >= 0; i-- )
		{
			sb.Append(stack[i].sceneId);
			if (stack[i].sceneData != null)
			{
				sb.Append(", ");
				sb.Append(stack[i].sceneData.ToString());
			}
			sb.Append("\n");
        }
		return sb.ToString();
	}
}
