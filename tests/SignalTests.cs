/*
 * Checks the signal classes that the game uses to pass events: listeners added once are dropped
 * after their first dispatch, removal matches a listener by an equal wrapper of the same method,
 * and listeners run in the order they were added with the dispatched arguments. Recorder writes
 * each call into a list so that the tests compare what ran and in what order.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Xunit;

public class SignalTests {
	private class Recorder {
		public readonly List<string> calls = new List<string>();

		public void ok() { this.calls.Add("ok"); }

		public void status(bool value) { this.calls.Add("status " + value); }
	}

	[Fact]
	public void ListenerAddedOnceIsGoneAfterItsDispatch() {
		Signal0 closed = new Signal0();
		Recorder recorder = new Recorder();
		closed.addOnce(() => recorder.ok());
		closed.addOnce(new CompilerGenerated.VoidCallable(recorder.ok));
		closed.dispatch();
		closed.dispatch();
		// Both once-listeners wrap the same method yet each runs exactly once; the second dispatch
		// finds nothing left to call.
		Assert.Equal(new[] { "ok", "ok" }, recorder.calls);
		Assert.Equal(0, closed.numListeners);
	}

	[Fact]
	public void RemoveFindsTheListenerThroughAnEqualWrapper() {
		Signal1 synced = new Signal1(typeof(bool));
		Signal0 failed = new Signal0();
		Recorder recorder = new Recorder();
		synced.add(new SignalCallable(new Action<bool>(recorder.status)));
		synced.add(recorder.status);
		failed.add(new CompilerGenerated.VoidCallable(recorder.ok));
		// A new SignalCallable around the same method must count as equal to the one added, or
		// this remove would leave the listener in place and the dispatch would record a call.
		synced.remove(new SignalCallable(new Action<bool>(recorder.status)));
		synced.remove(recorder.status);
		failed.remove(new CompilerGenerated.VoidCallable(recorder.ok));
		synced.dispatch(true);
		failed.dispatch();
		Assert.Empty(recorder.calls);
	}

	[Fact]
	public void ListenersRunInTheOrderAddedWithTheDispatchedValues() {
		Signal2 purchased = new Signal2(typeof(string), typeof(bool));
		List<string> calls = new List<string>();
		purchased.add((string id, bool ok) => calls.Add("first " + id + " " + ok));
		purchased.add(new SignalCallable(new Action<string, bool>((id, ok) => calls.Add("second " + id + " " + ok))));
		// A once-listener added last still runs after the two ordinary listeners, in the order of
		// adding.
		purchased.addOnce((string id, bool ok) => calls.Add("third " + id + " " + ok));
		purchased.dispatch("racquet", true);
		Assert.Equal(new[] { "first racquet True", "second racquet True", "third racquet True" }, calls);
	}
}
