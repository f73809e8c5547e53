// Stand-in for Firebase (Firebase, Firebase.Analytics): its dependencies are always available, and
// analytics keeps the events it is told in memory once collection is on.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

	public class FirebaseApp
	{
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		public static Task<DependencyStatus> FixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string UserPropertySignUpMethod = "sign_up_method";
		public const string EventLogin = "login";
		static bool collectionEnabled;
		/// <summary>The events logged, oldest first.</summary>
		public static readonly List<string> Events = new List<string>();

		public static void SetAnalyticsCollectionEnabled(bool enabled) { collectionEnabled = enabled; }
		public static void SetUserProperty(string name, string property) { }
		public static void SetUserId(string userId) { }
		public static void LogEvent(string name) { if (collectionEnabled) Events.Add(name); }
	}
}
