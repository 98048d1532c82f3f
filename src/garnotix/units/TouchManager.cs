/*
 * Static hub for input. It holds a TouchDispatch for touch-related listeners, collects typed text
 * and watches the accelerometer for shakes. Text input runs as a per-frame update added to
 * GlobalManager.update by startInput and removed by stopInput. Touch platforms read a
 * TouchScreenKeyboard; other platforms read Input.inputString and blink a cursor. Shake checking
 * is added and removed the same way through listenShake and dispatches onShake. Listeners are
 * keyed by the EventMessageType name string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using garnotix.units;

namespace garnotix.units
{
	/// <summary>
	/// 鼠标消息监听管理器,用来处理移动平台与其它ui的关系
	/// </summary>
	public class TouchManager
	{
		#region MouseOrTouch class

		public class MouseOrTouch
		{

			// Current position of the mouse or touch event
			public Vector2 pos = Vector2.zero;

			// Delta since last update
			public Vector2 delta = Vector2.zero;

			// Total movement since the mouse was pressed
			public Vector2 totalDelta = Vector2.zero;

			/// <summary>
			/// 点击的时间在update中判断，点击的时间
			/// </summary>
			public long clickTime = 0;

			/// <summary>
			/// 已经触发点击，并且还未触发移动
			/// </summary>
			public bool pressStarted;

			/// <summary>
			/// 触发移动
			/// </summary>
			public bool dragStarted;

			/// <summary>
			/// 触屏开始
			/// </summary>
			public bool touchBegan = true;
		}

		#endregion

		#region TouchDispatch class
		public class TouchDispatch : EventDispatch<EventMessage>
		{
			/// <summary>
			/// Before each listener runs, a target for it is pushed onto msg.target, so find can
			/// see that listener and those before it. Setting stop ends the loop before the next
			/// listener.
			/// </summary>
			internal override void applyCommand(EventMessage msg)
			{
				EventDispatch<EventMessage>.MessageListenerList list = getListener(msg.type);
				if (list != null)
				{
					list.check();
					List<MessageListener> ls = list.getList();
					for (int i = 0; i < ls.Count; i++)
					{
						if (msg.stop)
						{
							break;
						}
						MessageListener temp = ls[i];
						TouchTarget targer = new TouchTarget();
						targer.prev = msg.target;
						// The pushed target is the listener's obj when checkObject is set,
						// otherwise the delegate's Target, which is null for static methods.
						targer.taget = temp.checkObject ? temp.obj : temp.listener.Target;
						msg.target = targer;
						temp.invoke(msg);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// 手机键盘类型
		/// </summary>
		public enum KeyboardType
		{
			Default = 0,
			ASCIICapable = 1,
			NumbersAndPunctuation = 2,
			URL = 3,
			NumberPad = 4,
			PhonePad = 5,
			NamePhonePad = 6,
			EmailAddress = 7,
		}


		/// <summary>
		/// 鼠标基础信息
		/// </summary>
		static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

		/// <summary>
		/// 鼠标相关事件派发支持
		/// </summary>
		public static TouchDispatch dispatch = new TouchDispatch();


		#region input
		static System.Action<string> onInputChange, onInputSubmit;
		/// <summary>
		/// 输入字符串记录
		/// </summary>
		public static string inputStr
		{
			get;
			private set;
		}

		/// <summary>
		/// Accumulates GlobalManager.deltaTime; the cursor toggles each time it passes
		/// cursorInterval.
		/// </summary>
		static long cursorIndex = 0;
		static string cursor = string.Empty;
		static readonly int cursorInterval = 300;

		static TouchScreenKeyboard mKeyboard;
		#endregion

		#region shake
		static Vector3 shakePos = Vector3.zero;
		/// <summary>
		/// The largest change allowed on one axis between samples before it counts as a shake.
		/// </summary>
		public static readonly float shakeValue = 1.5f;
		static long shakeSleepTime = 0;
		/// <summary>
		/// 监听摇摆状态
		/// </summary>
		public static bool listenShake
		{
			set
			{
				if (value)
				{
					GlobalManager.update.addEvent(startShake);
				}
				else
				{
					GlobalManager.update.removeEvent(startShake);
				}
			}
		}
		#endregion


		/// <summary>
		/// 鼠标监听管理
		/// </summary>
		/// <param name="type"> 鼠标消息类型</param>
		/// <param name="listener">监听者</param>
		public static void addEventListener(EventMessageType type, System.Action listener)
		{
			// The check prevents the same listener being added twice for one type.
			if (!dispatch.hasListener(type.ToString(), listener))
			{
				dispatch.addListener(type.ToString(), listener);
			}
		}

		/// <summary>
		/// 鼠标监听管理
		/// </summary>
		/// <param name="type">鼠标监听类型</param>
		/// <param name="listener">监听函数</param>
		public static void addEventListener(EventMessageType type, System.Action<EventMessage> listener)
		{
			if (!dispatch.hasListener(type.ToString(), listener))
			{
				dispatch.addListener(type.ToString(), listener);
			}
		}

		/// <summary>
		/// 移除鼠标监听
		/// </summary>
		/// <param name="type">需要移除监听的类型</param>
		public static void removeEventListener(EventMessageType type, System.Action listener = null)
		{
			dispatch.removeListener(type.ToString(), listener);
		}

		/// <summary>
		/// 移除鼠标监听
		/// </summary>
		/// <param name="type">需要移除监听的类型</param>
		public static void removeEventListener(EventMessageType type, System.Action<EventMessage> listener = null)
		{
			dispatch.removeListener(type.ToString(), listener);
		}

		/// <summary>
		/// 触屏信息
		/// </summary>
		/// <param name="tag">触屏序号</param>
		/// <returns></returns>
		static MouseOrTouch getTouch(int tag)
		{
			// Entries are created on demand, one per pointer index.
			if (!mTouches.ContainsKey(tag))
			{
				mTouches[tag] = new MouseOrTouch();
			}
			return mTouches[tag];
		}

		/// <summary>
		/// 监听鼠标消息
		/// </summary>
		static void onMouse()
		{
			MouseOrTouch mouse;
			if (Input.GetMouseButtonDown(0))
			{
				mouse = getTouch(0);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				mouse = getTouch(0);
				// Removing the entry on release means the next press starts with a fresh
				// MouseOrTouch.
				mTouches.Remove(0);
			}
			else if (Input.GetMouseButton(0))
			{
				mouse = getTouch(0);
			}
		}

		/// <summary>
		/// 监听触屏消息
		/// </summary>
		static void onTouch()
		{
			for (int i = 0; i < Input.touchCount; i++)
			{

			}
		}

		/// <summary>
		/// 开始接收鍵盤輸入
		/// </summary>
		/// <param name="onChange"></param>
		/// <param name="onSubmit"></param>
		public static void startInput(Action<string> onChange, Action<string> onSubmit)
		{
			// New callbacks replace any earlier ones, and the text restarts empty.
			onInputChange = onChange;
			onInputSubmit = onSubmit;
			inputStr = string.Empty;
            TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
			switch (Application.platform)
			{
				case RuntimePlatform.Android://android平台
				case RuntimePlatform.BB10Player:////黑莓平台
				case RuntimePlatform.IPhonePlayer://苹果平台
				case RuntimePlatform.PS3:
				case RuntimePlatform.XBOX360:
				case RuntimePlatform.TizenPlayer:
                case RuntimePlatform.WP8Player://wp平台
                    // Opens with the just-cleared text, Default type and autocorrection off.
                    mKeyboard = TouchScreenKeyboard.Open(inputStr, type, false);
					GlobalManager.update.addEvent(onPhoneInput);
					break;
				default:
					// Starting at the interval makes the first cursor toggle happen on the first
					// frame with positive deltaTime.
					cursorIndex = cursorInterval;
					cursor = string.Empty;
					GlobalManager.update.addEvent(onPCInput);
					break;
			}
		}

		/// <summary>
		/// 停止接收键盘输入
		/// </summary>
		public static void stopInput()
		{
			onInputSubmit = null;
			onInputChange = null;
			GlobalManager.update.removeEvent(onPCInput);
			GlobalManager.update.removeEvent(onPhoneInput);
			if (mKeyboard != null)
			{
				mKeyboard.active = false;
				mKeyboard = null;
			}
		}

		/// <summary>
		/// 开始监听震动
		/// </summary>
		static void startShake()
		{
			// Time since the last shake; a new shake counts only after more than 1000 units.
			shakeSleepTime += GlobalManager.deltaTime;
			if (Input.accelerationEventCount > 0)
			{
				if (shakeSleepTime > 1000L) {
                    // Any one axis changing by more than 1.5 fires a shake. For example, x going
                    // from 0.2 to -1.4 differs by 1.6.
                    if (Mathf.Abs(Input.acceleration.x - shakePos.x) > shakeValue || Mathf.Abs(Input.acceleration.y - shakePos.y) > shakeValue || Mathf.Abs(Input.acceleration.z - shakePos.z) > shakeValue) {
                        dispatch.dispatch(EventMessageType.onShake.ToString());
                        shakeSleepTime = 0;
                    }
                }
                // The sample is stored on every frame with acceleration events, even during the
                // cooldown, so each comparison uses the previous sample.
                shakePos.Set(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
            }
		}

		static void onPCInput()
		{
			string inputString = Input.inputString;
			foreach (char c in inputString)
			{
				switch (c)
				{
					case '\b': // Backspace
						{
							// Backspace on empty text still notifies with the empty string.
							if (inputStr.Length != 0)
								inputStr = inputStr.Substring(0, inputStr.Length - 1);
							onInputChange.Invoke(inputStr);
							break;
						}
					case '\r':
					case '\n':
						{
							// Enter submits and returns at once, dropping the rest of this frame's
							// characters and skipping the cursor step. The update stays hooked
							// until stopInput.
							onInputSubmit.Invoke(inputStr);
							return;
						}
					default:
						{
							// All other characters get appended to the text
							inputStr += c;
							onInputChange.Invoke(inputStr);
							break;
						}
				}
			}

			cursorIndex += GlobalManager.deltaTime;
			// For example, with an interval of 300, 250 plus 100 gives 350, which leaves 50 and
			// toggles the cursor. The callback receives the text with the cursor appended, while
			// inputStr itself stays without it.
			if (cursorIndex - cursorInterval > 0)
			{
				cursorIndex -= cursorInterval;
				if (cursor == "|")
				{
					cursor = string.Empty;
				}
				else
				{
					cursor = "|";
				}
				onInputChange.Invoke(inputStr + cursor);
			}
		}

		static void onPhoneInput()
		{
			if (mKeyboard != null)
			{
				string t = mKeyboard.text;
				if (inputStr != t)
				{
					// Rebuilds the text without '\0' characters. If any were dropped, the cleaned
					// text is written back to the keyboard; for example, "ab\0c" becomes "abc".
					inputStr = string.Empty;
					foreach (char c in t)
					{
                        if (c == '\0')
                        {
                            continue;
                        }else{
                            inputStr += c;
                        }
					}
					if (inputStr != t)
					{
						mKeyboard.text = inputStr;
					}
					onInputChange.Invoke(inputStr);
				}
				// When done, the keyboard is closed and cleared before submitting. The update
				// stays hooked but does nothing while mKeyboard is null.
				if (mKeyboard.done)
				{
					mKeyboard.active = false;
					mKeyboard = null;
					onInputSubmit.Invoke(inputStr);
				}
			}
		}
	}
}
