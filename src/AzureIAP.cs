/*
 * Runs Android in-app purchases through AndroidInAppPurchaseManager. On Start it subscribes to the
 * manager's events and connects, and once billing setup succeeds it fetches product details and
 * marks itself loaded. Buy shows the loading panel, blocks NGUI input and starts a 15-second
 * timeout coroutine. It then purchases the product, or consumes it if it is already owned. A
 * successful purchase is consumed, and the consume result (or a failed purchase) reaches
 * CompleteBuy, which ends the wait, raises ProductBought on success and restores the UI. The
 * static callbacks share the single instance, so it must exist before billing events arrive.
 */
using UnityEngine;
using System.Collections;

public class AzureIAP : MonoBehaviour
{
	public GameObject loadingPanel;
	
	private static AzureIAP instance = null;
	/// <summary>
	/// If no instance is set yet, this instantiates the "_AzureIAP" resource prefab and takes its
	/// component. Awake also assigns instance, so an object already in the scene is used instead.
	/// </summary>
	public static AzureIAP Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = Instantiate(Resources.Load("_AzureIAP")) as GameObject;
				instance = go.GetComponent<AzureIAP>();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Receives the SKU of a product whose consume succeeded.
	/// </summary>
	public static event System.Action<string> ProductBought;
	
	private bool isLoaded = false;
	public static bool IsLoaded
	{
		get
		{
			return Instance.isLoaded;
		}
	}
	
	/// <summary>
	/// Set while a purchase is running, so repeated Buy calls return early.
	/// </summary>
	private bool isDoingTransaction = false;
	/// <summary>
	/// Cleared by CompleteBuy so the StartBuy loop ends before the timeout.
	/// </summary>
	private bool wait = false;
	private bool valid = false;
	
	private string lastBoughtID;
	
	private string mTitle = string.Empty;
	private string mDesc = string.Empty;
	
	public bool sandbox = true;
	
	public static void Buy(string id)
	{
		if (Instance.isDoingTransaction) return;
		
		if (IsLoaded)
		{
			Instance.loadingPanel.SetActive(true);
			EnableNGUIInput(false);
			Instance.StartCoroutine(Instance.StartBuy());
			// A product that is already owned is consumed instead of bought, so it is still
			// delivered through OnProductConsumed.
			if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(id))
			{
				AndroidInAppPurchaseManager.Instance.Consume (id);
			}
			else
			{
				AndroidInAppPurchaseManager.Instance.Purchase(id);
			}
		}
		else
		{
			ShowError();
		}
	}

	/// <summary>
	/// Adds up Time.deltaTime each frame. If CompleteBuy has not cleared wait within 15 seconds, it
	/// shows the error and restores the panel, input and transaction flag itself.
	/// </summary>
	IEnumerator StartBuy()
	{
		isDoingTransaction = true;
		wait = true;
		float t = 0;
		float timeout = 15;
		
		while (wait)
		{
			t += Time.deltaTime;
			if (t >= timeout)
			{
				ShowError();
				loadingPanel.SetActive(false);
				EnableNGUIInput(true);
				isDoingTransaction = false;
				yield break;
			}
			yield return null;
		}
		
		isDoingTransaction = false;
	}
	
	static void ShowError()
	{
		AndroidMessage.Create ("Cannot connect to payment server", "Please check your internet connection and try again."); 
	}
	
	/// <summary>
	/// Raises ProductBought only for a successful consume. Otherwise it shows mTitle and mDesc when
	/// a title is set. In every case it hides the panel and restores input.
	/// </summary>
	void CompleteBuy()
	{
		wait = false;
		if (valid)
		{
			if (ProductBought != null) ProductBought(lastBoughtID);
		}
		else if (!string.IsNullOrEmpty(mTitle))
		{
			AndroidMessage.Create (mTitle, mDesc);
		}
		loadingPanel.SetActive(false);
		EnableNGUIInput(true);
	}
	
	/// <summary>
	/// Turns mouse and touch on or off for every UICamera found, so NGUI ignores taps while a
	/// purchase is pending.
	/// </summary>
	static void EnableNGUIInput(bool enable)
	{
		foreach (UICamera camera in FindObjectsOfType<UICamera>())
		{
			camera.useMouse = enable;
			camera.useTouch = enable;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	void Start () 
	{
		Init();
	}
	
	void Init()
	{
		// The handlers are attached before Connect, so the setup result reaches
		// OnBillingConnected.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		
		AndroidInAppPurchaseManager.Client.Connect();
	}
	
	static void OnBillingConnected(BillingResult result)
	{
		// Detaches itself so setup handling runs only once.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		}
	}

	static void OnRetriveProductsFinised(BillingResult result) 
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		if (result.isSuccess) {
			// Buy works only after both billing setup and product retrieval succeed; until then it
			// shows the connection error.
			instance.isLoaded = true;
		}
	}

	static void OnProductPurchased(BillingResult result)
	{
		if (result.isSuccess)
		{
			// A successful purchase is consumed immediately, so the product can be bought again
			// and the reward arrives through OnProductConsumed.
			AndroidInAppPurchaseManager.Instance.Consume(result.purchase.SKU);
		}
		else
		{
			instance.valid = false;
			instance.mTitle = string.Empty;
			instance.CompleteBuy();
		}
	}

	static void OnProductConsumed(BillingResult result)
	{
		if (result.isSuccess) {
			instance.valid = true;
			instance.mTitle = string.Empty;
			instance.mDesc = string.Empty;
			instance.lastBoughtID = result.purchase.SKU;
		} else {
			instance.valid = false;
			instance.mTitle = string.Empty;
		}
		instance.CompleteBuy();
	}
}
