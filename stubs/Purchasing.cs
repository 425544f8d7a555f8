// Stand-in for Unity IAP: the store answers unpaid; only a test's own call (UnityPurchasing.testPays) lets it pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

public enum ProductType { NonConsumable }

public enum InitializationFailureReason { PurchasingUnavailable }

public enum PurchaseProcessingResult { Complete }

public enum PurchaseFailureReason { PaymentDeclined }

public class StandardPurchasingModule
{
	public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
}

public class ConfigurationBuilder
{
	internal readonly ProductCollection products = new ProductCollection();
	public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
	public void AddProduct(string id, ProductType type) => products.Add(new Product(id));
}

public class ProductDefinition
{
	public string id, storeSpecificId;
}

public class Product
{
	public ProductDefinition definition;
	public bool availableToPurchase = true;
	public Product(string id) { definition = new ProductDefinition { id = id, storeSpecificId = id }; }
}

public class ProductCollection : List<Product>
{
	public Product WithID(string id) => Find(p => p.definition.id == id);
}

public class PurchaseEventArgs
{
	public Product purchasedProduct;
	public PurchaseEventArgs(Product product) { purchasedProduct = product; }
}

public interface IStoreListener
{
	void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	void OnInitializeFailed(InitializationFailureReason error);
	PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
	void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
}

public interface IStoreController
{
	ProductCollection products { get; }
	void InitiatePurchase(Product product);
}

public interface IAppleExtensions
{
	void RestoreTransactions(Action<bool> callback);
}

public interface IExtensionProvider
{
	T GetExtension<T>();
}

public static class UnityPurchasing
{
	public static bool testPays;

	public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
	{
		Store store = new Store { listener = listener, products = builder.products };
		// OnInitialized runs at once inside Initialize, with this store as both controller and
		// extension provider; Unity IAP reports initialization later, not during the call.
		listener.OnInitialized(store, store);
	}
}

class Store : IStoreController, IExtensionProvider, IAppleExtensions
{
	internal IStoreListener listener;
	readonly List<Product> paid = new List<Product>();
	public ProductCollection products { get; set; }

	public void InitiatePurchase(Product product)
	{
		// Every purchase is declined unless testPays is set, whereas Unity IAP asks the platform's
		// store.
		if (!UnityPurchasing.testPays)
		{
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			return;
		}
		paid.Add(product);
		listener.ProcessPurchase(new PurchaseEventArgs(product));
	}

	public T GetExtension<T>() => (T)(object)this;

	public void RestoreTransactions(Action<bool> callback)
	{
		paid.ForEach(p => listener.ProcessPurchase(new PurchaseEventArgs(p)));
		callback(true);
	}
}
