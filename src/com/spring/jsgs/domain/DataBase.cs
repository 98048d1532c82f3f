using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// 数据解析，模型
	/// </summary>
	public class DataBase
	{
		/// <summary>
		/// A single static dispatcher serves every DataBase instance.
		/// </summary>
		public static EventDispatch<Message> eventDispath = new EventDispatch<Message>();
		
		/// <summary>
		/// 添加监听
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void addListener(Action listener){
			
			// The event key is the type name plus the hash code, so each instance has its own
			// channel. Add, remove and dispatch must build it the same way.
			string type = this.GetType().FullName + this.GetHashCode();
			// Adding the same listener twice registers it once.
			if(!eventDispath.hasListener (type, listener))
			{
				eventDispath.addListener (type, listener, null);
			}
		}
		
	
		
		/// <summary>
		/// 移除监听
		/// </summary>
		/// <param name="listener">Listener.</param>
		public void removeListener(Action listener){
			
			string type = this.GetType().FullName + this.GetHashCode();
			
			
			eventDispath.removeListener(type,listener);	
		}
	
		/// <summary>
		/// 分发 消息
		/// </summary>
		public void dispath()
		{
			string type = this.GetType().FullName + this.GetHashCode();
			eventDispath.dispatch(type);	
		}
		
		/// <summary>
		/// 解析 json对象
		/// </summary>
		/// <param name="data">Data.</param>
		public void parse(JsonObject data)
		{
			// Subclasses declare their own parse, which hides this one. A call through a DataBase
			// reference reaches this version and only notifies.
			dispath();
		}
    }
}
