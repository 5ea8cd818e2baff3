/*
 * Times code sections and tracks their memory growth under a singleton GameObject. BeginSample
 * starts a SampleEntry's stopwatch and memory snapshots and pushes the entry onto a fixed-size
 * stack. EndSample pops it and accumulates positive growth in mono heap, mono used and used heap
 * sizes. Static samples are indexed by the Sample enum value; dynamic ones are keyed by string and
 * created on first use. Update derives m_frameDivider = 1/frames, which Dump uses to turn running
 * totals into per-frame averages. Begin and End calls must nest in order, and calls to the
 * Conditional members vanish unless USE_SM_PROFILER is defined.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

/// <summary>
/// T is the concrete subclass, so the base singleton exposes it as sm_instance. Sample is cast to
/// and from int, so it is expected to be an enum.
/// </summary>
public class SMProfiler<T, Sample> : SingletonGameObject<T>
	where T : SMProfiler<T, Sample>, new() {		
	public class SampleEntry {
		/// <summary>
		/// Each size field sums positive growth over all samples, the Prev field holds the snapshot
		/// taken at Begin, and the Max field keeps the largest single-sample growth.
		/// </summary>
		private int m_monoHeapSize;
		private uint m_monoHeapSizePrev;
		
		private int m_monoUsedSize;
		private uint m_monoUsedSizePrev;
		private uint m_monoUsedSizeMax;

		private int m_usedHeapSize;
		private uint m_usedHeapSizePrev;
		private uint m_usedHeapSizeMax;

		private int m_samplesCount;

		/// <summary>
		/// The stopwatch is never reset between Begin and End, so Elapsed is the total time of
		/// every sample since the last Reset.
		/// </summary>
		private Stopwatch m_timer = new Stopwatch();
		private System.Text.StringBuilder m_sb = new System.Text.StringBuilder(100);
		private bool m_started;
		private bool m_fake;

		private string m_name;
		private string m_shortName;

		public SampleEntry(Sample sample) {
			m_name = sample.ToString();
			m_shortName = GenerateShortName(m_name);
		}

		public SampleEntry(string sample) {
			m_name = sample.ToString();
			m_shortName = GenerateShortName(m_name);
		}

		public SampleEntry() {
			m_name = "FakeSampleEntry";
			m_shortName = GenerateShortName(m_name);
			m_fake = true;
		}

		/// <summary>
		/// Keeps every character that ToUpper leaves unchanged, which includes capitals, digits and
		/// underscores, then lowercases the result. For example, "Draw_2D" becomes "D_2D", then
		/// "d_2d".
		/// </summary>
		private static string GenerateShortName(string fullName) {
			StringBuilder sb = new StringBuilder();
			foreach (char c in fullName) {
				if (c == char.ToUpper(c)) {
					sb.Append(c);
				}
			}
			return sb.ToString().ToLower();
		}

		public void Begin() {
			m_timer.Start();
			m_monoHeapSizePrev = Profiler.GetMonoHeapSize();
			m_monoUsedSizePrev = Profiler.GetMonoUsedSize();
			m_usedHeapSizePrev = Profiler.usedHeapSize;
			// The count rises on every Begin and feeds both the per-frame and the per-sample
			// figures.
			m_samplesCount++;
		}

		public void End() {
			m_timer.Stop();
			
			int val;
			// The subtraction happens in uint and is then cast to int. In the default unchecked
			// context, a shrink turns negative and is ignored. For example, 1000 falling to 900
			// gives -100.
			val = (int)(Profiler.GetMonoHeapSize() - m_monoHeapSizePrev);
			if (val > 0) {
				m_monoHeapSize += val;
			}

			val = (int)(Profiler.GetMonoUsedSize() - m_monoUsedSizePrev);
			if (val > 0) {
				m_monoUsedSize += val;
				if (val > m_monoUsedSizeMax) {
					m_monoUsedSizeMax = (uint)val;
				}
			}

			val = (int)(Profiler.usedHeapSize - m_usedHeapSizePrev);
			if (val > 0) {
				m_usedHeapSize += val;
				if (val > m_usedHeapSizeMax) {
					m_usedHeapSizeMax = (uint)val;
				}
			}
		}

		public void Reset() {
			m_timer.Reset();

			m_monoHeapSize = 0;
			m_monoHeapSizePrev = 0;

			m_monoUsedSize = 0;
			m_monoUsedSizePrev = 0;
			m_monoUsedSizeMax = 0;

			m_usedHeapSize = 0;
			m_usedHeapSizePrev = 0;
			m_usedHeapSizeMax = 0;

			m_samplesCount = 0;
		}

		/// <summary>
		/// Builds "name: v1; v2; ..." with only the enabled fields. Totals are multiplied by
		/// frameDivider, so 120 ms over 60 frames prints "2.00". Full names end with a newline;
		/// short names don't, so short entries run together on one line.
		/// </summary>
		public string ToString(bool useShortName, double frameDivider,
							   bool logTimePerFrame, bool logMonoHeapSizePerFrame,
							   bool logMonoUsedSizePerFrame, bool logUsedHeapSizePerFrame,
							   bool logSamplesCountPerFrame, bool logSamplesCount, bool logTimePerSample) {
			// The same builder is reused on every call, so it is cleared first.
			m_sb.Remove(0, m_sb.Length);

			if (useShortName) {
				m_sb.Append(m_shortName);
			}
			else {
				m_sb.Append(m_name);				
			}
			m_sb.Append(": ");
			
			if (logTimePerFrame) {
				m_sb.Append((m_timer.Elapsed.TotalMilliseconds * frameDivider).ToString("f2")).Append("; ");
			}
			if (logMonoHeapSizePerFrame) {
				m_sb.Append((m_monoHeapSize * frameDivider).ToString("f0")).Append("; ");
			}
			if (logMonoUsedSizePerFrame) {
				m_sb.Append((m_monoUsedSize * frameDivider).ToString("f0")).Append("/").Append(m_monoUsedSizeMax).Append("; ");
			}
			if (logUsedHeapSizePerFrame) {
				m_sb.Append((m_usedHeapSize * frameDivider).ToString("f0")).Append("/").Append(m_usedHeapSizeMax).Append("; ");
			}
			if (logSamplesCountPerFrame) {
				m_sb.Append((m_samplesCount * frameDivider).ToString("f1")).Append("; ");
			}
			if (logSamplesCount) {
				m_sb.Append(m_samplesCount).Append("; ");
			}
			if (logTimePerSample) {
				m_sb.Append((m_timer.Elapsed.TotalMilliseconds / m_samplesCount).ToString("f2")).Append("; ");
			}
			if (useShortName) {

			}
			else {
				m_sb.AppendLine();
			}
			return m_sb.ToString();
		}
	}

	[SerializeField]
	protected List<string> m_dynamicSamplesToShow = new List<string>();

	[SerializeField]
	protected List<Sample> m_staticSamplesToShow = new List<Sample>();

	[SerializeField]
	private Rect m_textRect = new Rect(0.5f, 0f, 0.5f, 1f);

	[SerializeField]
	private Rect m_buttonDumpRect = new Rect(0.8f, 0.15f, 0.2f, 0.1f);

	[SerializeField]
	private Rect m_buttonResetRect = new Rect(0.8f, 0.25f, 0.2f, 0.1f);

	[SerializeField]
	private bool m_visible = true;

	[SerializeField]
	private bool m_logTimePerFrame = true;

	[SerializeField]
	private bool m_logMonoHeapSizePerFrame = true;

	[SerializeField]
	private bool m_logMonoUsedSizePerFrame = true;

	[SerializeField]
	private bool m_logUsedHeapSizePerFrame = true;

	[SerializeField]
	private bool m_logSamplesCountPerFrame = true;

	[SerializeField]
	private bool m_logSamplesCount = true;

	[SerializeField]
	private bool m_logTimePerSample = true;

	[SerializeField]
	private bool m_showAllDynamicSamples;

	[SerializeField]
	private bool m_useShortName;

	private Rect m_textRectScreen;
	private Rect m_buttonDumpRectScreen;
	private Rect m_buttonResetRectScreen;
	private SampleEntry[] m_staticSamples;
	private Dictionary<string, SampleEntry> m_dynamicSamples = new Dictionary<string, SampleEntry>();
	private SampleEntry[] m_stack;
	private int m_stackSize;
	private int m_frameCount;
	private double m_frameDivider;
	private float m_timeToUpdate;

	private string m_text = string.Empty;

	[Conditional("USE_SM_PROFILER")]
	new public static void InitInstance() {
		// The attribute removes every call when USE_SM_PROFILER is undefined, so the singleton is
		// never created in that case.
		SingletonGameObject<T>.InitInstance();		
	}

	protected override void Init() {
		Assert.Throw("Profiler disabled but something trying to access it!");

		// Screen rects are cached here and recomputed in OnResolutionChange.
		m_textRectScreen = OnGUIUtils.ConvertToScreenRect(m_textRect);
		m_buttonDumpRectScreen = OnGUIUtils.ConvertToScreenRect(m_buttonDumpRect);
		m_buttonResetRectScreen = OnGUIUtils.ConvertToScreenRect(m_buttonResetRect);

		// Array size comes from the largest enum value. The cast through object is needed because
		// a generic Sample can't be cast from int directly.
		int cout = Enum.GetValues(typeof(Sample)).Cast<int>().Max();
		m_staticSamples = new SampleEntry[cout];
		// The stack shares this size, which bounds how many samples can be open at once.
		m_stack = new SampleEntry[cout];
		for(int i = 0, count_ = m_staticSamples.Length; i < count_; ++i) {
			m_staticSamples[i] = new SampleEntry((Sample)(object)i);
		}
	}

	protected override void DeInit() {
		base.DeInit();
	}

	[Conditional("USE_SM_PROFILER")]
	public static void BeginSample(Sample sample) {
		// The enum value indexes m_staticSamples directly. sm_instance must already exist, so
		// InitInstance has to run first.
		SampleEntry se = sm_instance.m_staticSamples[(int)(object)sample];
		se.Begin();
		sm_instance.m_stack[sm_instance.m_stackSize] = se;
		sm_instance.m_stackSize++;
	}

	[Conditional("USE_SM_PROFILER")]
	public static void BeginSample(string sample) {
		SampleEntry se;

		// The first use of a name creates and registers its entry, and later uses with that name
		// add to the same totals.
		if (!sm_instance.m_dynamicSamples.TryGetValue(sample, out se)) {
			se = new SampleEntry(sample);
			sm_instance.m_dynamicSamples.Add(sample, se);
			
			if (sm_instance.m_showAllDynamicSamples) {
				sm_instance.m_dynamicSamplesToShow.Add(sample);
			}			
		}
		
		se.Begin();
		sm_instance.m_stack[sm_instance.m_stackSize] = se;
		sm_instance.m_stackSize++;
	}

	private string Dump(SampleEntry se) {
		return se.ToString(m_useShortName, m_frameDivider, m_logTimePerFrame, m_logMonoHeapSizePerFrame, m_logMonoUsedSizePerFrame,
			m_logUsedHeapSizePerFrame, m_logSamplesCountPerFrame, m_logSamplesCount, m_logTimePerSample);
	}

	[Conditional("USE_SM_PROFILER")]
	public void Dump(ref string dump) {
		dump = string.Empty;

		// Output is rebuilt from scratch and covers only the listed samples. Listed dynamic names
		// that were never begun are skipped.
		foreach (var toShow in m_staticSamplesToShow) {
			dump += Dump(m_staticSamples[(int)(object)toShow]);
		}

		foreach (var toShow in m_dynamicSamplesToShow) {
			SampleEntry entry;
			if (m_dynamicSamples.TryGetValue(toShow, out entry)) {
				dump += Dump(entry);
			}
		}
	}

	[Conditional("USE_SM_PROFILER")]
	public void DumpAll(ref string dump) {
		dump = string.Empty;

		// Covers every static and dynamic entry, regardless of the show lists.
		foreach (var e in m_staticSamples) {
			dump += Dump(e);
		}

		foreach (var kvp in m_dynamicSamples) {
			dump += Dump(kvp.Value);
		}
	}

	[Conditional("USE_SM_PROFILER")]
	public static void EndSample() {		
		// Pops and ends the most recently begun entry, so EndSample always closes the innermost
		// open sample.
		sm_instance.m_stackSize--;
		sm_instance.m_stack[sm_instance.m_stackSize].End();
	}

	public List<string> GetDynamicSamplesToShow() {
		// Returns the live list, so changes made by callers affect what Dump prints.
		return m_dynamicSamplesToShow;
	}

	public List<Sample> GetStaticSamplesToShow() {
		return m_staticSamplesToShow;
	}

	public bool IsVisible() {
		return m_visible;
	}

	[Conditional("USE_SM_PROFILER")]
	void OnGUI() {
		if (!m_visible) {
			return;
		}

		GUI.Label(m_textRectScreen, m_text);

		if (GUI.Button(m_buttonDumpRectScreen, "Dump")) {
		}
		if (GUI.Button(m_buttonResetRectScreen, "Reset")) {
		}
	}

	[Conditional("USE_SM_PROFILER")]
	public void ResetProfiler() {
		// Clears every entry's totals and the frame count, so the next Update restarts the divider
		// at 1.
		foreach (var e in m_staticSamples) {
			e.Reset();
		}

		foreach (var kvp in m_dynamicSamples) {
			kvp.Value.Reset();
		}

		m_timeToUpdate = 0f;
		m_frameCount = 0;
	}

	[Conditional("USE_SM_PROFILER")]
	public void SetVisible(bool val) {
		m_visible = val;
	}

	[Conditional("USE_SM_PROFILER")]
	void Update() {
		m_frameCount++;
		// After 50 frames the divider is 0.02, so Dump shows averages per frame since the last
		// reset.
		m_frameDivider = 1f / m_frameCount;

		if (m_visible) {
			// While visible, this moves the deadline one second ahead each time real time passes
			// it.
			if (Time.realtimeSinceStartup > m_timeToUpdate) {
				m_timeToUpdate = Time.realtimeSinceStartup + 1f;
			}
		}
	}
	private void OnResolutionChange(int widht, int height) {
		// Recomputes the cached screen rects from the configured rects, as Init does.
		m_textRectScreen = OnGUIUtils.ConvertToScreenRect(m_textRect);
		m_buttonDumpRectScreen = OnGUIUtils.ConvertToScreenRect(m_buttonDumpRect);
		m_buttonResetRectScreen = OnGUIUtils.ConvertToScreenRect(m_buttonResetRect);
	}
}
