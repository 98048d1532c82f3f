/*
 * Command entry whose helpCmd right-pads the name with spaces to twelve characters.
 */
using System;

namespace garnotix.units
{
    class Cmd
    {
        public string cmd;
        public  Action<object[]> action;
        public  string desc;


		public string helpCmd {
			get {
				string str = cmd;
				while (str.Length < 12) 
					str += " ";
				return str;
			}
		}
	}
}
