// Stand-in for Unity IAP's ConfigurationBuilder: the products a store manager asks for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		readonly HashSet<ProductDefinition> m_products = new HashSet<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		internal HashSet<ProductDefinition> products {
			get { return m_products; }
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_products.Add(new ProductDefinition(id, type));
			return this;
		}
	}
}
