/*
 * Turns SmartFox client data and plain collections into bracketed, comma-separated text, and also
 * gives a timestamp and a caller name. The public SFSObject and SFSArray formatters walk their
 * entries and read each entry's wrapped type. They pass each entry to a private overload, which
 * picks the matching typed getter. Nested objects and arrays call back into the public formatters,
 * so nesting prints as nested brackets. The user and room variable formatters look up each changed
 * name and reuse the same formatters for object and array values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Sfs2X.Entities;

using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
namespace com.pelroFen.chaosSphere.client.utility
{
	public class LogUtility
	{

		/// <summary>
		/// Reads the local clock (DateTime.Now, not UTC) on each call and formats it with a
		/// four-digit year, two-digit month, day, minute and second, and a 24-hour hour.
		/// </summary>
		public static string getCurrentDateTimeString()
		{
			DateTime CurrentDateTime =
				DateTime.Now;

			string currentDateTimeString = CurrentDateTime.ToString("yyyy-MM-dd HH:mm:ss");
			
			return currentDateTimeString;
		}

		/// <summary>
		/// Joins elements with ", " inside brackets, so 1, 2, 3 gives "[1, 2, 3]" and an empty list
		/// gives "[]". A null list throws at list.Count, and a null element throws at ToString.
		/// </summary>
		public static string arrayListToString(ArrayList list)

		{
			string arrayListString = "[";
			for(int i = 0; i < list.Count; i++)
			{
				if(i!=0)
				{
					arrayListString += ", ";
				}
				arrayListString += list[i].ToString();
			}
			arrayListString +="]";
			return arrayListString;
		}


		/// <summary>
		/// Gives the same output shape as arrayListToString. Elements format through their own
		/// ToString, so floats and doubles follow the current culture.
		/// </summary>
		public static string listToString<T>(List<T> list)

		{
			string listString = "[";
			for(int i = 0; i < list.Count; i++)
			{
				if(i!=0)
				{
					listString += ", ";
				}
				listString += list[i].ToString();
			}
			listString +="]";
			return listString;
		}

		/// <summary>
		/// The typed array cases in the SFS formatters below all come through here; an int array
		/// {4, 7} becomes "[4, 7]".
		/// </summary>
		public static string arrayToString<T>(T[] array)
		{
			string arrayString = "[";
			for(int i = 0; i < array.Length; i++)
			{
				if(i!=0)
				{
					arrayString += ", ";
				}
				arrayString += array[i].ToString();
			}
			arrayString +="]";
			return arrayString;
		}

		/// <summary>
		/// Builds "[name=value, ...]" in the order of changedVars, and each entry must be a string
		/// because it is cast directly. A name the user has no variable for prints as NULL, the
		/// same as a variable of type NULL. With hp an INT of 12 and ready a BOOL true, {"hp",
		/// "ready"} gives "[hp=12, ready=True]".
		/// </summary>
		public static string changedUserVariablesToString(User user, ArrayList changedVars)
		{
			string userVairableString = "[";
			for(int i = 0; i < changedVars.Count; i++)
			{
				string changedVar = (string)changedVars[i];
				if(i!=0)
				{
					userVairableString += ", ";
				}

				UserVariable userVar = user.GetVariable(changedVar);
				// Stays empty for any VariableType the switch does not list, which leaves "name="
				// in the output.
				string userVarValueString = string.Empty;
				// Check for NULL object
				if (userVar == null)
				{
					userVarValueString = "NULL";
				}
				else
				{
				
					switch (userVar.Type)
					{
						case VariableType.NULL:
							userVarValueString = "NULL";
							break;

						case VariableType.BOOL:
							userVarValueString = userVar.GetBoolValue().ToString();
							break;

						case VariableType.INT:
							userVarValueString = userVar.GetIntValue().ToString();
							break;

						case VariableType.DOUBLE:
							userVarValueString = userVar.GetDoubleValue().ToString();
							break;

						case VariableType.STRING:
							userVarValueString = userVar.GetStringValue(); 
							break;

						case VariableType.OBJECT:
							userVarValueString = sfsObjectToString(userVar.GetSFSObjectValue());
							break;

						case VariableType.ARRAY:
							userVarValueString = sfsArrayToString(userVar.GetSFSArrayValue());
							break;
					}
				}
				userVairableString += changedVar + "=" + userVarValueString;
			}	
			userVairableString +="]";
			return userVairableString;
		}

		/// <summary>
		/// Mirrors changedUserVariablesToString for room variables, with the same output shape,
		/// NULL handling and per-type formatting.
		/// </summary>
		public static string changedRoomVariablesToString(Room room, ArrayList changedVars)
		{
			string roomVairableString = "[";
			for(int i = 0; i < changedVars.Count; i++)
			{
				string changedVar = (string)changedVars[i];
				if(i!=0)
				{
					roomVairableString += ", ";
				}

				RoomVariable roomVar = room.GetVariable(changedVar);
				string roomVarValueString = string.Empty;
				// Check for NULL object
				if(roomVar == null){
					roomVarValueString = "NULL";
				}
				else
				{
					switch (roomVar.Type)
					{
					case VariableType.NULL:
						roomVarValueString = "NULL";
						break;
						
					case VariableType.BOOL:
						roomVarValueString = roomVar.GetBoolValue().ToString();
						break;
						
					case VariableType.INT:
						roomVarValueString = roomVar.GetIntValue().ToString();
						break;
						
					case VariableType.DOUBLE:
						roomVarValueString = roomVar.GetDoubleValue().ToString();
						break;
						
					case VariableType.STRING:
						roomVarValueString = roomVar.GetStringValue(); 
						break;
						
					case VariableType.OBJECT:
						roomVarValueString = sfsObjectToString(roomVar.GetSFSObjectValue());
						break;
						
					case VariableType.ARRAY:
						roomVarValueString = sfsArrayToString(roomVar.GetSFSArrayValue());
						break;
					}
				}
				roomVairableString += changedVar + "=" + roomVarValueString;
			}	
			roomVairableString +="]";
			return roomVairableString;
		}

		/// <summary>
		/// Formats one SFSObject entry as "key=value", using the type read from the entry's wrapper
		/// to pick the getter. Primitives are appended by string concatenation, so a bool prints as
		/// True or False. A type the switch does not list leaves just "key=".
		/// </summary>
		private static string sfsObjectToString(ISFSObject obj, SFSDataType type, string key)
		{
			string objString = key + "=";
			switch(type)
			{
				
			case SFSDataType.BOOL:
				objString += obj.GetBool(key);
				break;
				
			case SFSDataType.BOOL_ARRAY:
				objString += arrayToString<bool>(obj.GetBoolArray(key));
				break;
				
			case SFSDataType.BYTE:
				objString += obj.GetByte(key);
				break;
				
			case SFSDataType.BYTE_ARRAY:
				// The byte-array getter returns a wrapper, so its Bytes are printed one number per
				// byte.
				objString += arrayToString<byte>(obj.GetByteArray(key).Bytes);
				break;
				
			case SFSDataType.CLASS:
				objString += obj.GetClass(key).ToString();
				break;
				
			case SFSDataType.DOUBLE:
				objString += obj.GetDouble(key);
				break;
				
			case SFSDataType.DOUBLE_ARRAY:
				objString += arrayToString<double>(obj.GetDoubleArray(key));
				break;
				
			case SFSDataType.FLOAT:
				objString += obj.GetFloat(key);
				break;
				
			case SFSDataType.FLOAT_ARRAY:
				objString += arrayToString<float>(obj.GetFloatArray(key));
				break;
				
			case SFSDataType.INT:
				objString += obj.GetInt(key);
				break;
				
			case SFSDataType.INT_ARRAY:
				objString += arrayToString<int>(obj.GetIntArray(key));
				break;
				
			case SFSDataType.LONG:
				objString += obj.GetLong(key);
				break;
				
			case SFSDataType.LONG_ARRAY:
				objString += arrayToString<long>(obj.GetLongArray(key));
				break;
				
			case SFSDataType.NULL:
				objString += "NULL";
				break;
				
			case SFSDataType.SFS_ARRAY:
				objString += sfsArrayToString(obj.GetSFSArray(key));
				break;
				
			case SFSDataType.SFS_OBJECT:
				objString += sfsObjectToString(obj.GetSFSObject(key));
				break;
				
			case SFSDataType.SHORT:
				objString += obj.GetShort(key);
				break;
				
			case SFSDataType.SHORT_ARRAY:
				objString += arrayToString<short>(obj.GetShortArray(key));
				break;
				
			case SFSDataType.TEXT:
				objString += obj.GetText(key);
				break;
				
			case SFSDataType.UTF_STRING:
				objString += obj.GetUtfString(key);
				break;
				
			case SFSDataType.UTF_STRING_ARRAY:
				objString += arrayToString<string>(obj.GetUtfStringArray(key));
				break;
			}
			return objString;
		}
		
		/// <summary>
		/// A null object prints "[NULL]" and an empty one prints "[]". Each key's wrapper type is
		/// cast to SFSDataType to choose the read. For example, hp (INT 30) and job (UTF_STRING
		/// "mage") give "[hp=30, job=mage]", in the order GetKeys returns.
		/// </summary>
		public static string sfsObjectToString(ISFSObject obj)
		{
			if(obj == null)
			{
				return "[NULL]";
			}

			string objString = "[";
			string[] keys = obj.GetKeys();

			for(int i = 0; i < keys.Length; i++)
			{
				if(i!=0)
				{
					objString += ", ";
				}

				SFSDataWrapper type = obj.GetData(keys[i]);
				objString += sfsObjectToString(obj, (SFSDataType)type.Type, keys[i]);
			}
			objString += "]";
			return objString;
		}

		/// <summary>
		/// Uses the same per-type dispatch as the SFSObject overload, but reads by position and
		/// prints the value with no key. A type the switch does not list yields an empty string.
		/// </summary>
		private static string sfsArrayToString(ISFSArray obj, SFSDataType type, int index)
		{
			string objString = string.Empty;
			switch(type)
			{
				
			case SFSDataType.BOOL:
				objString += obj.GetBool(index);
				break;
				
			case SFSDataType.BOOL_ARRAY:
				objString += arrayToString<bool>(obj.GetBoolArray(index));
				break;
				
			case SFSDataType.BYTE:
				objString += obj.GetByte(index);
				break;
				
			case SFSDataType.BYTE_ARRAY:
				objString += arrayToString<byte>(obj.GetByteArray(index).Bytes);
				break;
				
			case SFSDataType.CLASS:
				objString += obj.GetClass(index).ToString();
				break;
				
			case SFSDataType.DOUBLE:
				objString += obj.GetDouble(index);
				break;
				
			case SFSDataType.DOUBLE_ARRAY:
				objString += arrayToString<double>(obj.GetDoubleArray(index));
				break;
				
			case SFSDataType.FLOAT:
				objString += obj.GetFloat(index);
				break;
				
			case SFSDataType.FLOAT_ARRAY:
				objString += arrayToString<float>(obj.GetFloatArray(index));
				break;
				
			case SFSDataType.INT:
				objString += obj.GetInt(index);
				break;
				
			case SFSDataType.INT_ARRAY:
				objString += arrayToString<int>(obj.GetIntArray(index));
				break;
				
			case SFSDataType.LONG:
				objString += obj.GetLong(index);
				break;
				
			case SFSDataType.LONG_ARRAY:
				objString += arrayToString<long>(obj.GetLongArray(index));
				break;
				
			case SFSDataType.NULL:
				objString += "NULL";
				break;
				
			case SFSDataType.SFS_ARRAY:
				objString += sfsArrayToString(obj.GetSFSArray(index));
				break;
				
			case SFSDataType.SFS_OBJECT:
				objString += sfsObjectToString(obj.GetSFSObject(index));
				break;
				
			case SFSDataType.SHORT:
				objString += obj.GetShort(index);
				break;
				
			case SFSDataType.SHORT_ARRAY:
				objString += arrayToString<short>(obj.GetShortArray(index));
				break;
				
			case SFSDataType.TEXT:
				objString += obj.GetText(index);
				break;
				
			case SFSDataType.UTF_STRING:
				objString += obj.GetUtfString(index);
				break;
				
			case SFSDataType.UTF_STRING_ARRAY:
				objString += arrayToString<string>(obj.GetUtfStringArray(index));
				break;
			}
			return objString;
		}
		
		/// <summary>
		/// A null array prints "[NULL]". A mixed array of INT 1, UTF_STRING "a" and an empty nested
		/// SFSArray prints "[1, a, []]".
		/// </summary>
		public static string sfsArrayToString(ISFSArray sfsArray)
		{
			if(sfsArray == null)
			{
				return "[NULL]";
			}

			string sfsArrayString = "[";

			for(int i = 0; i < sfsArray.Size(); i++)
			{
				if(i!=0)
				{
					sfsArrayString += ", ";
				}
				SFSDataWrapper type = sfsArray.GetWrappedElementAt(i);
				sfsArrayString += sfsArrayToString(sfsArray, (SFSDataType)type.Type, i);
			}
			sfsArrayString += "]";
			return sfsArrayString;
		}

		/// <summary>
		/// Builds "Class.Method" from the stack frame callLevel steps above this method. 0 is this
		/// method, 1 is its caller and 2 is the caller's caller. If callLevel is past the top of
		/// the stack, GetFrame returns null and the next line throws.
		/// </summary>
		public static string getCurrentClassAndMethodName(int callLevel)
		{
			StackTrace st = new StackTrace ();
			StackFrame sf = st.GetFrame(callLevel);
			MethodBase methodBase = sf.GetMethod();
			return methodBase.ReflectedType.Name + "." + methodBase.Name;
		}
	}
}
