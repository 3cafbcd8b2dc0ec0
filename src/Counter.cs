/*
 * Counts seconds down or up between two values, advancing by frame time while it is not paused.
 * reset or resetWithTotalCycleTime sets the range and pauses the counter, and resume starts it.
 * Every updateStringAfter seconds the text is rebuilt and shown on the radial bar, else on
 * display2, else on a text mesh. When the end is reached, onCountComplete fires, which sets
 * countFrom to countTo and pauses. Time spent with the app suspended is added back when the app
 * returns.
 */
using System;
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class Counter : UnityEngine.MonoBehaviour {
	public readonly Signal0 onCountComplete;
	public RadialEnergyBar radialEnergyBar;
	public tk2dTextMesh display;
	public CCText display2;

	public string prefix;
	public long countFrom;
	public long countTo;
	public float updateStringAfter;
	
	private float currentTime;
	private float timeElapsedSinceStringUpdate;
	private bool paused;
	private string displayString;
	private long timeStampBeforePause;
	/// <summary>
	/// One extra second that reset pushes the end past, in the direction of counting.
	/// </summary>
	private readonly long errorThreshold;
	/// <summary>
	/// Full cycle length, used only for the radial bar percentage.
	/// </summary>
	private double totalTime;

	public Counter() {
		this.onCountComplete = new Signal0();
		this.paused = true;
		this.errorThreshold = 1L;
	}

	public virtual string counterString {
		get {
			return this.displayString;
		}
	}

	public static Counter create(long startTime, long endTime, float timeStep) {
		Counter counter = (new UnityEngine.GameObject("Counter")).AddComponent<Counter>();
		// reset pauses the counter, so a created counter stays paused until resume is called.
		counter.reset(startTime, endTime, timeStep);
		return counter;
	}

	public virtual void OnEnable() {
		this.onCountComplete.add(new SignalCallable(new Action(this.countComplete)));
		this.updateString();
		this.resume();
	}

	public virtual void OnDisable() {
		this.pause();
	}

	public virtual void Update() {
		if (!this.paused) {
			this.timeElapsedSinceStringUpdate = this.timeElapsedSinceStringUpdate + UnityEngine.Time.deltaTime;
			this.currentTime = this.currentTime + UnityEngine.Time.deltaTime;
			if (this.timeElapsedSinceStringUpdate > this.updateStringAfter) {
				this.updateString();
				this.timeElapsedSinceStringUpdate = 0f;
			}
			// For example, reset(100, 159, …) stores countTo as 160, so counting up completes once
			// currentTime reaches 60. reset(200, 140, …) stores 139, so counting down completes at
			// 61.
			if ((this.countFrom < this.countTo) && !(this.countFrom + this.currentTime < this.countTo)) this.onCountComplete.dispatch();
			else if ((this.countFrom > this.countTo) && !(this.countFrom - this.currentTime > this.countTo)) this.onCountComplete.dispatch();
		}
	}

	private void countComplete() {
		this.countFrom = this.countTo;
		this.pause();
	}

	private void updateString() {
		var timespan = new System.TimeSpan();
		var seconds = (long)this.currentTime;
		if (this.countFrom < this.countTo) timespan = timestamp.unixTimeDiff((uint)(this.countFrom + seconds), 0u);
		else timespan = timestamp.unixTimeDiff((uint)(this.countFrom - seconds), 0u);
		// The day label is singular only for 1, as in "1 Day 02h 05m 09s" against "0 Days 00h 30m
		// 00s".
		this.displayString = string.Format("{0} {1} {2:D2}h {3:D2}m {4:D2}s", timespan.Days, timespan.Days != 1 ? "Days" : "Day", timespan.Hours, timespan.Minutes, timespan.Seconds);
		if (this.radialEnergyBar != null) {
			uint energy = 0u;
			// The bar fill is the part of totalTime already used, clamped to 0..totalTime and
			// given as a percentage. With totalTime 600, countFrom 500 counting down and
			// currentTime 50, energy is 600 - 450 = 150, which gives 25.
			if ((this.countFrom > this.countTo) && !(this.countFrom - this.currentTime < 0)) energy = (uint)(this.totalTime - (this.countFrom - this.currentTime));
			else if ((this.countFrom < this.countTo) && !(this.countFrom + this.currentTime > this.countTo)) energy = (uint)(this.totalTime - (this.countTo - this.currentTime));
			if ((int)energy > this.totalTime) energy = (uint)this.totalTime;
			else if ((int)energy < 0) energy = 0u;
			this.radialEnergyBar.setEnergyValue((int)energy / this.totalTime * 100);
		} else if (this.display2 != null) this.display2.Text = string.Format("{0}{1:D2}.{2:D2}.{3:D2}", !string.IsNullOrEmpty(this.prefix) ? this.prefix : string.Empty, timespan.Hours, timespan.Minutes, timespan.Seconds);
		else if (this.radialEnergyBar == null) {
			if (this.display == null) this.display = this.gameObject.AddComponent<tk2dTextMesh>();
			this.display.text = this.displayString;
		}
	}

	public virtual void pause() {
		this.paused = true;
	}

	public virtual void resume() {
		this.paused = false;
		this.updateString();
	}

	public virtual int getCurrentTime() {
		return (int)this.currentTime;
	}

	public virtual void reset(long startTime, long endTime, float timeStep) {
		this.countFrom = startTime;
		this.countTo = endTime;
		// With start 10 and end 70, countTo becomes 71; with start 70 and end 10, it becomes 9.
		// Equal values count up.
		this.countTo += (this.countFrom <= this.countTo) ? this.errorThreshold : -this.errorThreshold;
		this.updateStringAfter = timeStep;
		this.pause();
		this.currentTime = 0f;
		this.timeElapsedSinceStringUpdate = 0f;
		this.updateString();
	}

	public virtual void resetWithTotalCycleTime(long startTime, long endTime, float timeStep, float totalCycleTime) {
		// totalTime is set before reset because reset redraws the string, and the bar reads
		// totalTime.
		this.totalTime = totalCycleTime;
		this.reset(startTime, endTime, timeStep);
	}

	public virtual void OnApplicationPause(bool appPaused) {
		if (!this.paused) {
			// If the app is suspended while the counter runs, the difference between the two
			// timestamp.now readings is added to currentTime on return; readings of 1000 and 1090
			// add 90.
			if (appPaused) this.timeStampBeforePause = (int)timestamp.now();
			else {
				long now = (int)timestamp.now();
				var offset = now - this.timeStampBeforePause;
				this.currentTime += offset;
				this.updateString();
				this.resume();
			}
		}
	}

	public virtual void OnDestroy() {
		this.onCountComplete.removeAll();
	}
}
