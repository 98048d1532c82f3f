/*
 * Static facade over a single EventDispatch<Message>, created in the static constructor with async
 * dispatch opened, to which every member forwards. The dispatch overloads pass the message
 * straight to applyCommand. The dispatchAsyn overloads hand it to the dispatcher's async path
 * instead. Overloads taking a type and arguments build the Message through getMessage, with a null
 * source unless the WithSource form is used.
 */
using System;
using UnityEngine;

namespace garnotix.units
{
	public class MessageManager
	{
		private static EventDispatch<Message> instance;

		/// <summary>
		/// Runs before any static member is used, so the forwarding methods always find the
		/// dispatcher already built and switched to async mode.
		/// </summary>
		static MessageManager() {
			instance = new EventDispatch<Message>();
			instance.openAsyn();
		}
		
		public static bool isDebug{
			get{return instance.isDebug;}
			set{instance.isDebug=value;}
		}
		
		/// <summary>
		/// Listeners may be parameterless or receive the Message; obj and groupName are passed
		/// through to the dispatcher as given.
		/// </summary>
		public static void addListener(String type, Action listener,UnityEngine.Object obj=null,String groupName=null)
		{
			instance.addListener(type,listener,obj,groupName);
		}
		public static void addListener(String type, Action<Message> listener,UnityEngine.Object obj=null,String groupName=null)
		{
			instance.addListener(type,listener,obj,groupName);
		}

		/// <summary>
		/// Lookup and removal use the same overload split, so a listener must be checked or removed
		/// with the delegate type it was added with.
		/// </summary>
		public static bool hasListener(String type, Action listener)
		{
			return instance.hasListener(type, listener);
		}
		public static bool hasListener(String type, Action<Message> listener)
		{
			return instance.hasListener(type, listener);
		}

		public static void removeListener(String type, Action listener)
		{
			instance.removeListener(type,listener);
		}
		public static void removeListener(String type, Action<Message> listener)
		{
			instance.removeListener(type,listener);
		}
		public static void removeAllListener(String type)
		{
			instance.removeAllListener(type);
		}
		
		public static void checkAction()//检测没有调用的消息
		{
			instance.checkAction();
		}
		
		/// <summary>
		/// The source object travels inside the built message; dispatch(type, args) is this same
		/// call with a null source.
		/// </summary>
		public static void dispatchWithSource(String type, System.Object source, params System.Object[] args)
		{
			instance.applyCommand( instance.getMessage(type,source,args));
		}
		public static void dispatch(String type, params System.Object[] args)
		{
			instance.applyCommand( instance.getMessage(type,null,args));
		}
		public static void dispatch(Message msg)
		{
			instance.applyCommand(msg);
		}

		/// <summary>
		/// Same message building as the synchronous forms, but delivery is left to the dispatcher's
		/// async mode opened at start-up.
		/// </summary>
		public static void dispatchAsynWithSource(String type, System.Object source, params System.Object[] args)
		{
			instance.dispatchAsyn(instance.getMessage(type,source,args));
		}
		public static void dispatchAsyn(String type, params System.Object[] args)
		{
			instance.dispatchAsyn(instance.getMessage(type,null,args));
		}
		public static void dispatchAsyn(Message msg)
		{
			instance.dispatchAsyn(msg);
		}
		
		public static void print(String type=null)
		{
			instance.print(type);
		}
		

	}
}
