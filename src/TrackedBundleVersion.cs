/*
 * Lists every released build as a version string paired with a running index, keeps them in
 * release order in a singleton's history list, and marks the latest as current. Static fields
 * initialize in textual order, so all Version fields exist before Instance is created and its
 * constructor fills history from them. CurrentAndroidBundleVersionCode is a fixed number that is
 * not read from this table.
 */
using System.Collections;

public class TrackedBundleVersion {

	public static readonly string bundleIdentifier = "com.fendaro.telrozo";
	
	/// <summary>
	/// The second argument counts up by one from 0 in release order and equals the entry's position
	/// in history. Version strings skip some numbers, but the index does not.
	/// </summary>
	public static readonly TrackedBundleVersionInfo Version_0_0_1 = new TrackedBundleVersionInfo("0.0.1", 0);
	public static readonly TrackedBundleVersionInfo Version_0_8_1 = new TrackedBundleVersionInfo("0.8.1", 1);
	public static readonly TrackedBundleVersionInfo Version_0_8_2 = new TrackedBundleVersionInfo("0.8.2", 2);
	public static readonly TrackedBundleVersionInfo Version_0_8_3 = new TrackedBundleVersionInfo("0.8.3", 3);
	public static readonly TrackedBundleVersionInfo Version_0_8_4 = new TrackedBundleVersionInfo("0.8.4", 4);
	public static readonly TrackedBundleVersionInfo Version_0_8_5 = new TrackedBundleVersionInfo("0.8.5", 5);
	public static readonly TrackedBundleVersionInfo Version_0_8_6 = new TrackedBundleVersionInfo("0.8.6", 6);
	public static readonly TrackedBundleVersionInfo Version_0_8_9 = new TrackedBundleVersionInfo("0.8.9", 7);
	public static readonly TrackedBundleVersionInfo Version_0_8_10 = new TrackedBundleVersionInfo("0.8.10", 8);
	public static readonly TrackedBundleVersionInfo Version_0_8_11 = new TrackedBundleVersionInfo("0.8.11", 9);
	public static readonly TrackedBundleVersionInfo Version_0_8_12 = new TrackedBundleVersionInfo("0.8.12", 10);
	public static readonly TrackedBundleVersionInfo Version_0_8_13 = new TrackedBundleVersionInfo("0.8.13", 11);
	public static readonly TrackedBundleVersionInfo Version_0_8_14 = new TrackedBundleVersionInfo("0.8.14", 12);
	public static readonly TrackedBundleVersionInfo Version_0_8_15 = new TrackedBundleVersionInfo("0.8.15", 13);
	public static readonly TrackedBundleVersionInfo Version_0_8_16 = new TrackedBundleVersionInfo("0.8.16", 14);
	public static readonly TrackedBundleVersionInfo Version_0_8_17 = new TrackedBundleVersionInfo("0.8.17", 15);
	public static readonly TrackedBundleVersionInfo Version_0_8_18 = new TrackedBundleVersionInfo("0.8.18", 16);
	public static readonly TrackedBundleVersionInfo Version_0_8_19 = new TrackedBundleVersionInfo("0.8.19", 17);
	public static readonly TrackedBundleVersionInfo Version_0_8_21 = new TrackedBundleVersionInfo("0.8.21", 18);
	public static readonly TrackedBundleVersionInfo Version_0_8_22 = new TrackedBundleVersionInfo("0.8.22", 19);
	public static readonly TrackedBundleVersionInfo Version_0_8_23 = new TrackedBundleVersionInfo("0.8.23", 20);
	public static readonly TrackedBundleVersionInfo Version_1_0_0 = new TrackedBundleVersionInfo("1.0.0", 21);
	public static readonly TrackedBundleVersionInfo Version_1_0_1 = new TrackedBundleVersionInfo("1.0.1", 22);
	public static readonly TrackedBundleVersionInfo Version_1_0_3 = new TrackedBundleVersionInfo("1.0.3", 23);
	public static readonly TrackedBundleVersionInfo Version_1_0_4 = new TrackedBundleVersionInfo("1.0.4", 24);
	
	/// <summary>
	/// A non-generic list, so entries come back as object and need a cast to
	/// TrackedBundleVersionInfo.
	/// </summary>
	public ArrayList history = new ArrayList();
	/// <summary>
	/// When a build is added, this must move to the new Version field along with its new history
	/// entry, or Current keeps reporting the older build.
	/// </summary>
	public TrackedBundleVersionInfo current = Version_1_0_4;
	
	/// <summary>
	/// Must stay below the Version fields: static initializers run in textual order, so if Instance
	/// came first, its constructor would add null entries to history.
	/// </summary>
	public static readonly TrackedBundleVersion Instance = new TrackedBundleVersion();
	
	/// <summary>
	/// Adds versions oldest first, so the last entry matches current as long as both are updated
	/// together.
	/// </summary>
	public TrackedBundleVersion() {
		history.Add(Version_0_0_1);
		history.Add(Version_0_8_1);
		history.Add(Version_0_8_2);
		history.Add(Version_0_8_3);
		history.Add(Version_0_8_4);
		history.Add(Version_0_8_5);
		history.Add(Version_0_8_6);
		history.Add(Version_0_8_9);
		history.Add(Version_0_8_10);
		history.Add(Version_0_8_11);
		history.Add(Version_0_8_12);
		history.Add(Version_0_8_13);
		history.Add(Version_0_8_14);
		history.Add(Version_0_8_15);
		history.Add(Version_0_8_16);
		history.Add(Version_0_8_17);
		history.Add(Version_0_8_18);
		history.Add(Version_0_8_19);
		history.Add(Version_0_8_21);
		history.Add(Version_0_8_22);
		history.Add(Version_0_8_23);
		history.Add(Version_1_0_0);
		history.Add(Version_1_0_1);
		history.Add(Version_1_0_3);
		history.Add(Version_1_0_4);
	}
	
	/// <summary>
	/// Reads through the shared Instance, so it reflects that object's current field.
	/// </summary>
	public static TrackedBundleVersionInfo Current {
		get {
			return Instance.current;
		}
	}

	public static int CurrentAndroidBundleVersionCode {
		get {
			// A constant that is independent of both the version table and history.
			return 5;
		}
	}
}
