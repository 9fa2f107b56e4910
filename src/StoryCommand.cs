/*
 * Holds one story command as a name, a value and a list of nested sub-commands, with get and set
 * methods over the public fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryCommand : MonoBehaviour
{
		public string commandName;
		public string commandValue;
		public List<StoryCommand> subCommandList;
		
		public string getCommandName ()
		{
				return commandName;
		}
		
		public void setCommandName (string _commandName)
		{
			    commandName = _commandName;
		}
		
		public string getCommandValue ()
		{
				return commandValue;
		}
		
		public void setCommandValue (string _commandValue)
		{
				commandValue = _commandValue;
		}
		
		/// <summary>
		/// Creates an empty list on first use when none is set, so callers can add sub-commands
		/// without a null check.
		/// </summary>
		public List<StoryCommand> getSubCommandList ()
		{
				if (subCommandList == null) {
						subCommandList = new List<StoryCommand> ();
				}
				return subCommandList;
		}
		
		public void setSubCommandList (List<StoryCommand> _subCommandList)
		{
				subCommandList = _subCommandList;
		}
}
