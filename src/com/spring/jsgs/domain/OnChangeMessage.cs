/*
 * Each call replaces changeData with a freshly parsed AttributeChangeData, then notifies listeners
 * via dispath.
 */
using com.spring.jsgs.domain;

namespace com.spring.jsgs.domain
{
	public class OnChangeMessage : DataBase
	{
		public AttributeChangeData changeData;
		
		public OnChangeMessage()
		{
		}
		public void parse (SimpleJson.JsonObject data)
		{
			changeData = new AttributeChangeData();
			changeData.parse(data);
			dispath();
		}
	}
}
