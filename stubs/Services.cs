// Stand-ins for the outside services the game calls. Each logs what it is asked:
// analytics (Unity Analytics, GameAnalytics, Tenjin), sign-in and leaderboards (Social with a
// Google Play Games stand-in that signs in a local user), billing (Unity IAP stand-in that
// answers every purchase unpaid), ads (Heyzap stand-in: ads are available, shown and reported
// finished), the consent and promo SDK (a consent country only when the host says so, with the
// player's answer), the Android Java bridge,
// native popups, social app checks (none installed), haptics enums and an editor attribute.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Analytics
{
	/// <summary>
	/// Only Ok exists in this stub, and every call below only logs and answers Ok; Unity's enum
	/// also has failure results such as NotInitialized or AnalyticsDisabled.
	/// </summary>
	public enum AnalyticsResult
	{
		Ok
	}

	public enum AcquisitionType
	{
		Soft,
		Premium
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			Debug.Log("Analytics: " + customEventName);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in eventData)
			{
				parts.Add(kv.Key + "=" + kv.Value);
			}
			Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", parts));
			return AnalyticsResult.Ok;
		}
	}

	public static class AnalyticsEvent
	{
		public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId)
		{
			Debug.Log("Analytics: item acquired " + itemId + " (" + transactionContext + ")");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId)
		{
			Debug.Log("Analytics: IAP " + transactionContext + " " + itemId + " " + price);
			return AnalyticsResult.Ok;
		}
	}
}

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public static class GameAnalytics
	{
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
		{
			Debug.Log("GameAnalytics: " + status + " " + progression01 + " " + score);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
		{
			Debug.Log("GameAnalytics: " + status + " " + progression01 + " " + progression02);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
		{
			Debug.Log("GameAnalytics: " + status + " " + progression01 + " " + progression02 + " " + score);
		}
	}
}

namespace GameAnalyticsSDK.Events
{
	public static class GA_Progression
	{
	}
}

public class BaseTenjin
{
	internal string apiKey;

	public void Connect()
	{
		Debug.Log("Tenjin: connect");
	}

	public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
	{
		Debug.Log("Tenjin: transaction " + productId + " x" + quantity + " " + unitPrice + " " + currencyCode);
	}
}

public static class Tenjin
{
	static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

	public static BaseTenjin getInstance(string apiKey)
	{
		if (!instances.TryGetValue(apiKey ?? string.Empty, out BaseTenjin t))
		{
			t = new BaseTenjin { apiKey = apiKey };
			instances[apiKey ?? string.Empty] = t;
		}
		return t;
	}
}

namespace UnityEngine
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	/// <summary>Social API: reaches the active platform, none until a platform activates.</summary>
	public static class Social
	{
		/// <summary>
		/// Starts null in this stub, so localUser is null and ReportScore answers false until
		/// PlayGamesPlatform.Activate runs; Unity's Social.Active starts set to a built-in
		/// platform.
		/// </summary>
		public static ISocialPlatform Active;

		public static ILocalUser localUser
		{
			get { return Active?.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (Active == null)
			{
				callback(false);
				return;
			}
			Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active?.ShowLeaderboardUI();
		}
	}

	/// <summary>Java bridge: logs each Java call and keeps it for reading back.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> calls = new List<string>();
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Log("new " + className);
		}

		static void Log(string call)
		{
			calls.Add(call);
			Debug.Log("Java: " + call);
		}

		/// <summary>
		/// Only records the call in calls; no Java code runs here, unlike Unity's
		/// AndroidJavaObject, and the constructor likewise creates no Java object.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			Log(className + "." + methodName);
		}

		public void Call(string methodName, params object[] args)
		{
			Log(className + "#" + methodName);
		}

		public void Dispose()
		{
		}
	}
}

namespace GooglePlayGames
{
	/// <summary>Sign-in stand-in: signs in a local user; scores and the leaderboard UI are logged.</summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		readonly LocalUser user = new LocalUser();

		public static PlayGamesPlatform Activate()
		{
			if (!(Social.Active is PlayGamesPlatform))
			{
				Social.Active = new PlayGamesPlatform();
			}
			return (PlayGamesPlatform)Social.Active;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("PlayGames: score " + score + " to " + board);
			callback(user.authenticated);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("PlayGames: leaderboard UI");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("PlayGames: leaderboard UI " + leaderboardId);
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("PlayGames: signed out");
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public string userName
			{
				get { return "Local Player"; }
			}

			public void Authenticate(Action<bool> callback)
			{
				// Sign-in here always succeeds at the end of the frame, with no prompt or account,
				// and userName is fixed; Google Play Games can fail or ask the player.
				PlayerLoop.AtEndOfFrame(delegate
				{
					authenticated = true;
					Debug.Log("PlayGames: signed in " + userName);
					callback(true);
				});
			}
		}
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public interface IPurchasingModule
	{
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Prices are blank and zero and the currency is fixed to USD here; Unity IAP fills these
		/// from the store after initialization.
		/// </summary>
		public string localizedPriceString = string.Empty;
		public decimal localizedPrice;
		public string isoCurrencyCode = "USD";
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	/// <summary>Billing stand-in: initializes, and answers every purchase unpaid through
	/// OnPurchaseFailed. Only a test's own call to CompletePurchase grants one.</summary>
	public static class UnityPurchasing
	{
		static IStoreListener listener;
		static Controller controller;

		public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
		{
			listener = storeListener;
			controller = new Controller();
			foreach (ProductDefinition d in builder.products)
			{
				controller.products.all.Add(new Product { definition = d });
			}
			// Always reports success at the end of the frame here and never calls
			// OnInitializeFailed, whatever products were added; Unity IAP waits on the store and
			// can fail.
			PlayerLoop.AtEndOfFrame(delegate
			{
				Debug.Log("Billing: initialized with " + controller.products.all.Count + " products");
				storeListener.OnInitialized(controller, controller);
			});
		}

		/// <summary>For tests only: delivers a paid purchase of the product to the listener.</summary>
		public static PurchaseProcessingResult CompletePurchase(string productId)
		{
			return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = controller.products.WithID(productId) });
		}

		class Controller : IStoreController, IExtensionProvider
		{
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(Product product)
			{
				Debug.Log("Billing: purchase of " + product.definition.id + " asked; not paid");
				PlayerLoop.AtEndOfFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
	}
}

namespace UnityEngine.Purchasing.MiniJSON
{
	public static class Json
	{
	}
}

namespace Heyzap
{
	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HeyzapAds
	{
		public static bool started;
		public static bool gdprConsent;

		public static void Start(string publisherId, int options)
		{
			started = true;
			Debug.Log("Heyzap: started");
		}

		public static void SetGdprConsent(bool consent)
		{
			gdprConsent = consent;
			Debug.Log("Heyzap: GDPR consent " + consent);
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Heyzap: mediation test suite");
		}
	}

	public static class HZBannerAd
	{
		public static bool showing;

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			showing = true;
			Debug.Log("Heyzap: banner shown at " + options.Position);
		}

		public static void Destroy()
		{
			showing = false;
			Debug.Log("Heyzap: banner removed");
		}
	}

	/// <summary>Ad display states reported to a listener: "show", then "hide" (and
	/// "incentivized_result_complete" for a rewarded ad) once the ad has finished.</summary>
	public delegate void AdDisplayListener(string state, string tag);

	public static class HZInterstitialAd
	{
		static AdDisplayListener listener;
		public static int shown;

		/// <summary>
		/// True as soon as Start has run here; the Heyzap SDK reports an ad available only once one
		/// has loaded.
		/// </summary>
		public static bool IsAvailable()
		{
			return HeyzapAds.started;
		}

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void Show()
		{
			shown++;
			Debug.Log("Heyzap: interstitial shown");
			listener?.Invoke("show", "default");
			PlayerLoop.AtEndOfFrame(() => listener?.Invoke("hide", "default"));
		}
	}

	public static class HZIncentivizedAd
	{
		static AdDisplayListener listener;
		public static int shown;

		public static bool IsAvailable()
		{
			return HeyzapAds.started;
		}

		/// <summary>
		/// Does nothing here, and availability does not depend on it; in the Heyzap SDK this loads
		/// a rewarded ad.
		/// </summary>
		public static void Fetch()
		{
		}

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void Show()
		{
			shown++;
			Debug.Log("Heyzap: rewarded ad shown");
			listener?.Invoke("show", "default");
			// The reward is always reported earned here, with show and hide arriving within the
			// same frame; the Heyzap SDK can report incentivized_result_incomplete when the ad is
			// not finished.
			PlayerLoop.AtEndOfFrame(delegate
			{
				listener?.Invoke("incentivized_result_complete", "default");
				listener?.Invoke("hide", "default");
			});
		}
	}
}

namespace Ketchapp
{
	/// <summary>Promo and consent SDK stand-in: this device is in a consent country only when the
	/// host gives the player's answer.</summary>
	public static class KetchappPromo
	{
		/// <summary>The player's answer to the consent question; null outside a consent country.</summary>
		public static bool? consentAnswer;

		public static bool IsInGDPRCountry()
		{
			return consentAnswer.HasValue;
		}

		public static void FetchSquare()
		{
			Debug.Log("Ketchapp: fetch square");
		}

		public class OnGDPRResultArgs : EventArgs
		{
			public bool HasBeenAccepted;
		}

		public class OnPromotionResultArgs : EventArgs
		{
			public enum PromotionResultEnum
			{
				Loaded,
				LoadFail,
				Shown,
				Closed
			}

			public PromotionResultEnum PromotionResult;
		}
	}

	public class KetchappCallbackBehaviour : MonoBehaviour
	{
		/// <summary>In a consent country the SDK asks the player a moment after start and calls back
		/// with the answer.</summary>
		IEnumerator Start()
		{
			if (!KetchappPromo.IsInGDPRCountry())
			{
				yield break;
			}
			yield return new WaitForSecondsRealtime(0.5f);
			Debug.Log("Ketchapp: consent asked, answer " + KetchappPromo.consentAnswer.Value);
			OnGDPRResult(new KetchappPromo.OnGDPRResultArgs { HasBeenAccepted = KetchappPromo.consentAnswer.Value });
		}

		public virtual void OnGDPRResult(KetchappPromo.OnGDPRResultArgs args)
		{
		}

		public virtual void OnPromotionLoadResult(KetchappPromo.OnPromotionResultArgs args)
		{
		}

		public virtual void OnPromotionClosed()
		{
		}
	}
}

public static class MobileUtility
{
	public static bool CheckFacebook()
	{
		return false;
	}

	public static bool CheckInstagram()
	{
		return false;
	}

	public static bool CheckTwitter()
	{
		return false;
	}
}

public static class NativePopups
{
	public static void ShowMessagePopup(string title, string message)
	{
		Debug.Log("Popup: " + title + " - " + message);
	}
}

public static class IosTapticFeedback
{
	public enum ImpactFeedback
	{
		Light,
		Medium,
		Heavy,
		Soft,
		Rigid
	}

	public enum NotificationFeedback
	{
		Success,
		Warning,
		Error
	}
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class ReorderableAttribute : Attribute
{
}
