/*
 * Sets up Unity IAP with four consumable gem products on Start. It keeps the store controller once
 * initialization succeeds, and starts a purchase when a button calls OnPurchaseClicked with a
 * product id. When the store reports a purchase, ProcessPurchase adds the pack's amount to the
 * number shown in gemme. updatedata then posts the player's stored id and the new total to a
 * server in a coroutine, and any reply other than "OK" loads the Login scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Passed to UnityPurchasing.Initialize as the listener; the store calls OnInitialized,
/// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on it.
/// </summary>
public class IAP : MonoBehaviour, IStoreListener
{
	// Unity IAP objects 
	IStoreController controller;
	IExtensionProvider extensions;

	/// <summary>
	/// Its text is the gem balance itself: ProcessPurchase parses it with int.Parse and writes the
	/// sum back, so "250" plus gem2 becomes "650".
	/// </summary>
	public Text gemme;

	string m_LastTransationID;
	string m_LastReceipt;

	bool m_PurchaseInProgress;

	public AudioClip pop;
	private AudioSource audio;

	void Start ()
	{
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance( module /*, optional additional modules */);
		builder.AddProduct( "gem1", ProductType.Consumable, new IDs { 
			{ "com.galrivex.brainness.gem1", GooglePlay.Name}, 
			{ "ftdotd_unlockalllevels", AppleAppStore.Name } //your iOS product id
		} );
		builder.AddProduct( "gem2", ProductType.Consumable, new IDs { 
			{ "com.galrivex.brainness.gem2", GooglePlay.Name}, 
			{ "ftdotd_unlockalllevels", AppleAppStore.Name } //your iOS product id
		} );
		builder.AddProduct( "gem3", ProductType.Consumable, new IDs { 
			{ "com.galrivex.brainness.gem3", GooglePlay.Name}, 
			{ "ftdotd_unlockalllevels", AppleAppStore.Name } //your iOS product id
		} );
		builder.AddProduct( "gem4", ProductType.Consumable, new IDs { 
			{ "com.galrivex.brainness.gem4", GooglePlay.Name}, 
			{ "ftdotd_unlockalllevels", AppleAppStore.Name } //your iOS product id
		} );

		// Initialization finishes asynchronously, reporting back through OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);

		// Requires an AudioSource on this GameObject; OnPurchaseClicked plays pop through it.
		audio = GetComponent<AudioSource>();
		audio.volume = .5f;
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed (InitializationFailureReason error)
	{

		Debug.Log ("Initialize failed");

	}


	public void OnPurchaseClicked(string productId)
	{
		audio.PlayOneShot(pop, 1f);
		controller.InitiatePurchase (productId);
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		Debug.Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log ("Receipt: " + e.purchasedProduct.receipt);

		m_LastTransationID = e.purchasedProduct.transactionID;
		m_LastReceipt = e.purchasedProduct.receipt;

		m_PurchaseInProgress = false;

		// Amounts per product: gem1 100, gem2 400, gem3 1000, gem4 3000. An id matching none
		// leaves the balance unchanged but still posts it.
		if (e.purchasedProduct.definition.id.Equals ("gem1"))
		{
			gemme.text = (int.Parse(gemme.text)+100).ToString();
		}
		if (e.purchasedProduct.definition.id.Equals ("gem2"))
		{
			gemme.text = (int.Parse(gemme.text)+400).ToString();
		}
		if(e.purchasedProduct.definition.id.Equals ("gem3"))
		{
			gemme.text = (int.Parse(gemme.text)+1000).ToString();
		}
		if(e.purchasedProduct.definition.id.Equals ("gem4"))
		{
			gemme.text = (int.Parse(gemme.text)+3000).ToString();
		}

		updatedata ();

		// Complete tells the store the consumable is delivered, and it is returned before the
		// server post started by updatedata has finished.
		return PurchaseProcessingResult.Complete;
	}

	public void updatedata()
	{
		string url = "https://game-server.example/BRAINNESS/updategems.php";

		WWWForm form = new WWWForm();
		form.AddField("id", PlayerPrefs.GetString ("id"));
		form.AddField("gemme", gemme.text);
		WWW www = new WWW(url, form);
		StartCoroutine(updateuserdata(www));
	}

	IEnumerator updateuserdata(WWW www)
	{
		// Waits for the request to finish; only an exact "OK" body counts as success, so an empty
		// body from a network failure also leads to the Login scene.
		yield return www;

		Debug.Log(www.text);
		if (www.text == "OK")
		{
			Debug.Log(www.text);
		}
		else
		{
			// Show error message
			Debug.Log("WWW Error: " + www.error);
			SceneManager.LoadScene("Login");
		}

	}


	public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
		// This method is called when a product purchase fails
	}
}
