using System;
using System.Collections.Generic;
using Boo.Lang;

/// <summary>
/// Holds a signal's listeners as Boo callables, in the order they were added. A delegate listener
/// is wrapped in a SignalCallable, whose equality by delegate lets remove find it with a fresh
/// wrapper of the same method. A listener added with addOnce is dropped as its dispatch reaches it.
/// </summary>
[Serializable]
public class SignalBase {
	private class Slot {
		public ICallable listener;
		// Parameter count of a wrapped delegate, -1 for a callable given as is.
		public int argCount;
		public bool once;
	}

	// The types of the dispatched values, as the constructor was given them.
	protected readonly Type[] valueClasses;

	private readonly List<Slot> slots = new List<Slot>();

	public SignalBase(params Type[] valueClasses) {
		this.valueClasses = valueClasses;
	}

	public virtual int numListeners {
		get { return this.slots.Count; }
	}

	/// <summary>Returns the signal itself, so a new signal can be made and listened to at once.</summary>
	public virtual SignalBase add(ICallable listener) {
		return this.addSlot(listener, -1, false);
	}

	public virtual SignalBase add(Delegate listener) {
		return this.addSlot(new SignalCallable(listener), listener.Method.GetParameters().Length, false);
	}

	// A parameterless anonymous method (delegate { ... }) has no delegate type of its own, so it
	// comes here.
	public virtual SignalBase add(Action listener) {
		return this.add((Delegate)listener);
	}

	public virtual SignalBase addOnce(ICallable listener) {
		return this.addSlot(listener, -1, true);
	}

	public virtual SignalBase addOnce(Delegate listener) {
		return this.addSlot(new SignalCallable(listener), listener.Method.GetParameters().Length, true);
	}

	public virtual SignalBase addOnce(Action listener) {
		return this.addOnce((Delegate)listener);
	}

	/// <summary>Removes the first listener equal to the one given; a listener added twice stays once.</summary>
	public virtual void remove(ICallable listener) {
		int index = this.slots.FindIndex(slot => slot.listener.Equals(listener));
		if (index >= 0) this.slots.RemoveAt(index);
	}

	public virtual void remove(Delegate listener) {
		this.remove(new SignalCallable(listener));
	}

	public virtual void remove(Action listener) {
		this.remove((Delegate)listener);
	}

	public virtual void removeAll() {
		this.slots.Clear();
	}

	/// <summary>
	/// Calls the listeners registered when the dispatch starts, in order; one that an earlier
	/// listener removed is skipped, one added meanwhile waits for the next dispatch. A delegate
	/// taking fewer parameters than the signal sends gets the leading values.
	/// </summary>
	protected virtual void dispatchValues(params object[] values) {
		foreach (Slot slot in this.slots.ToArray()) {
			if (!this.slots.Contains(slot)) continue;
			if (slot.once) this.slots.Remove(slot);
			object[] args = values;
			if (slot.argCount >= 0 && slot.argCount < values.Length) {
				args = new object[slot.argCount];
				Array.Copy(values, args, slot.argCount);
			}
			slot.listener.Call(args);
		}
	}

	private SignalBase addSlot(ICallable listener, int argCount, bool once) {
		Slot slot = new Slot();
		slot.listener = listener;
		slot.argCount = argCount;
		slot.once = once;
		this.slots.Add(slot);
		return this;
	}
}
