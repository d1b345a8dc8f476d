// Stand-in for Unity IAP's products: ProductType, ProductDefinition, Product and ProductCollection, as plain state.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }

		internal ProductType type { get; private set; }

		public override bool Equals(object obj)
		{
			ProductDefinition other = obj as ProductDefinition;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id == null ? 0 : id.GetHashCode();
		}
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }
	}

	internal class ProductCollection
	{
		readonly Product[] m_all;

		internal ProductCollection(Product[] all)
		{
			m_all = all;
		}

		public Product[] all {
			get { return m_all; }
		}

		public Product WithID(string id)
		{
			foreach (Product p in m_all) {
				if (p.definition.id == id) {
					return p;
				}
			}
			return null;
		}
	}
}
