/*
 * Loads status effect definitions from XML into StatusEffect objects parented under this manager,
 * and indexes them by id for Find_StatusEffect. createAndAddToListWithXml must run before any
 * lookup, because it creates the index buckets that Find_StatusEffect reads. Each definition gets
 * its Status either from CheckStatusType on a prototype copy or from a nested STATUS element
 * through statusManager. CalculateBuffDataFromStatusEffect later turns a definition into a
 * BuffData, applying caller overrides for duration, stack and chance and giving the buff its own
 * Status.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

public class StatusEffectManager : MonoBehaviour
{
	public Status _prototype_status;
	public StatusEffect _prototype;
	public StatusManager statusManager;
    public BuffEffectManager buffEffectManager;
	public List<StatusEffect> _list;
	/// <summary>
	/// One dictionary per two-digit id prefix, 00 to 99, mapping a full id to its position in
	/// _list; id "1203" lands in bucket 12.
	/// </summary>
	private Dictionary<string, int>[] _indexList;

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		// A repeated call replaces all buckets while _list keeps its earlier entries, so only
		// effects from the latest call can be found by id.
		_indexList = new Dictionary<string, int>[100];
		for(int i = 0; i < _indexList.Length; i++)
		{
			_indexList[i] = new Dictionary<string, int>();
		}
		List<StatusEffect> _tempList = createListWithXml(_xml);
		for(int i = 0; i < _tempList.Count; i++)
		{
			_tempList[i].transform.parent = this.transform;
			_list.Add (_tempList[i]);

			// Effects with an empty id stay in _list but cannot be looked up. A non-numeric prefix
			// makes int.Parse throw and a repeated id makes Dictionary.Add throw, stopping the
			// load part way through.
			if(_tempList[i]._id!=string.Empty)
				_indexList[int.Parse(_tempList[i]._id.Substring(0, 2))].Add (_tempList[i]._id, _list.Count - 1);
		}
		// All loading happens before this single yield, so the work runs at once when the
		// coroutine starts.
		yield return null;
	} 
	
	
	public List<StatusEffect> createListWithXml(string _xml)
	{
		List<StatusEffect> statusEffect_list = new List<StatusEffect> ();
		
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		
		// Walking starts at the first STATUS_EFFECT match and follows NextSibling, so each later
		// sibling goes to createWithXml whatever its tag. With no match, _list[0] is null and an
		// empty list is returned.
		XmlNodeList _list = _xmlDocument.GetElementsByTagName("STATUS_EFFECT");
		// iterate thru whole element node in target Xml Document.
		for (XmlNode _element=_list[0]; _element!=null; _element=_element.NextSibling)
		{
			statusEffect_list.Add(createWithXml(_element));
		}
		
		return statusEffect_list;
	}
	
	public StatusEffect createWithXml(XmlNode _element)
	{
		// Each call makes a new copy of the prototype. Missing attributes fall back to an empty
		// string, except MAX_STACK, which falls back to "1"; _element and _active_time are not
		// read here.
		StatusEffect newStatusEffect = (StatusEffect)Instantiate(_prototype);
		
		// set StatusEffect _id
		newStatusEffect._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
		
		// set StatusEffect _code
		newStatusEffect._code = GameDataUtility.getAttributeFromXmlNode(_element, "CODE", string.Empty);
		
		// set StatusEffect _name
		newStatusEffect._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
		
		// set StatusEffect _type
		newStatusEffect._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
		
		// set StatusEffect _maxstack
		newStatusEffect._maxstack = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_STACK", "1");
		
		// set StatusEffect _attribute
		newStatusEffect._attribute = GameDataUtility.getAttributeFromXmlNode(_element, "ATTRIBUTE", string.Empty);
		
		// set StatusEffect _atr_affect_type
		newStatusEffect._atr_affect_type = GameDataUtility.getAttributeFromXmlNode(_element, "ATR_AFFECT_TYPE", string.Empty);
		
		// set StatusEffect _ref_atr
		newStatusEffect._ref_atr = GameDataUtility.getAttributeFromXmlNode(_element, "REF_ATR", string.Empty);
		
		// set StatusEffect _atr_value
		newStatusEffect._atr_value = GameDataUtility.getAttributeFromXmlNode(_element, "ATR_VALUE", string.Empty);
		
		// set StatusEffect _target
		newStatusEffect._target = GameDataUtility.getAttributeFromXmlNode(_element, "TARGET", string.Empty);
		
		// set StatusEffect _duration_type
		newStatusEffect._duration_type = GameDataUtility.getAttributeFromXmlNode(_element, "DURATION_TYPE", string.Empty);
		
		// set StatusEffect _duration_value
		newStatusEffect._duration_value = GameDataUtility.getAttributeFromXmlNode(_element, "DURATION_VALUE", string.Empty);
		
		// set StatusEffect _chance
		newStatusEffect._chance = GameDataUtility.getAttributeFromXmlNode(_element, "CHANCE", string.Empty);
		
		// set StatusEffect _target_status_effect_id
		newStatusEffect._target_status_effect_id = GameDataUtility.getAttributeFromXmlNode(_element, "TARGET_STATUS_EFFECT_ID", string.Empty);
		
		// set StatusEffect _time_to_turn_rate
		newStatusEffect._time_to_turn_rate = GameDataUtility.getAttributeFromXmlNode(_element, "TIME_TO_TURN_RATE", string.Empty);

		#region Setup Status

		// A non-empty TYPE builds a fresh Status from the prototype and writes ATR_VALUE into one
		// field through CheckStatusType, divided by ten when the id's fourth character is 8 or 9.
		if (newStatusEffect._type != string.Empty) 
		{
			newStatusEffect._status = (Status)Instantiate(_prototype_status);
			newStatusEffect._status = newStatusEffect._status.CheckStatusType(newStatusEffect._status, newStatusEffect._type,
			                                                                  newStatusEffect._attribute, newStatusEffect._atr_affect_type,
			                                                                  newStatusEffect._ref_atr, newStatusEffect._atr_value, newStatusEffect._id);
			if(newStatusEffect._status)
			{
				newStatusEffect._status.transform.parent = newStatusEffect.transform;

			}
		}

		// A nested STATUS element wins: its Status replaces the one built above, which stays
		// parented under this effect.
		if(_element.SelectSingleNode("STATUS")!=null)
		{
			newStatusEffect._status = statusManager.createWithXmlNode(_element.SelectSingleNode("STATUS"));
			if(newStatusEffect._status)
				newStatusEffect._status.transform.parent = newStatusEffect.transform;
		}
		#endregion


		newStatusEffect.gameObject.name = "StatusEffect-" + newStatusEffect._id;
		
		return newStatusEffect;
	}

    /// <summary>
    /// Copies a definition into currentBuffData and returns that same object. Non-empty duration,
    /// stack and chance arguments override DURATION_VALUE, MAX_STACK and CHANCE. Whichever string
    /// is used for stack and chance must parse as an int, so an effect with no CHANCE attribute
    /// needs a chance argument.
    /// </summary>
    public BuffData CalculateBuffDataFromStatusEffect(BuffData currentBuffData,StatusEffect useStatusEffect,string duration,string stack,string chance)
    {
        currentBuffData._id = useStatusEffect._id;
        currentBuffData._name = useStatusEffect._name;
        currentBuffData._buffType = useStatusEffect._type;
        currentBuffData._attribute = useStatusEffect._attribute;
        currentBuffData._duration_type = useStatusEffect._duration_type;
        // Battle duration counts uses in _times_remain and has no life time; every other duration
        // type gets a float life time and a single remaining use.
        if (useStatusEffect._duration_type == "battle")
        {
            if (duration == string.Empty)
                currentBuffData._times_remain = int.Parse(useStatusEffect._duration_value);
            else
                currentBuffData._times_remain = int.Parse(duration);
            currentBuffData._life_time = 0.0f;
        }
        else
        {
            if (duration == string.Empty)
            {
                if (useStatusEffect._duration_value == string.Empty)
                    currentBuffData._life_time = 0.0f;
                else
                    currentBuffData._life_time = float.Parse(useStatusEffect._duration_value);
            }
            else
                currentBuffData._life_time = float.Parse(duration);
            currentBuffData._times_remain = 1;

            // For example type "once" with a duration value of "5" gets life time 5 and becomes
            // "battle_time"; with an empty value it stays "once" with life time 0.
            if ((currentBuffData._duration_type == "once" && currentBuffData._life_time > 0))
                currentBuffData._duration_type = "battle_time";
        }
        // An empty or "0" rate leaves whatever _time_to_turn_rate currentBuffData already held.
        if (useStatusEffect._time_to_turn_rate != string.Empty && useStatusEffect._time_to_turn_rate != "0")
            currentBuffData._time_to_turn_rate = float.Parse(useStatusEffect._time_to_turn_rate);
        currentBuffData._target = useStatusEffect._target;
        currentBuffData._target_status_effect_id = useStatusEffect._target_status_effect_id;
        currentBuffData._ref_atr = useStatusEffect._ref_atr;
        // Only regen, poison and bomb get a nonzero active time: 10, 10 and 2.
        if (useStatusEffect._type == "regen")
            currentBuffData._active_time = 10.0f;
        else if (useStatusEffect._type == "poison")
            currentBuffData._active_time = 10.0f;
        else if (useStatusEffect._type == "bomb")
            currentBuffData._active_time = 2.0f;
        else
            currentBuffData._active_time = 0.0f;
        
        currentBuffData._current_stack = 1;
        if (stack == string.Empty)
            currentBuffData._max_stack = int.Parse(useStatusEffect._maxstack);
        else
            currentBuffData._max_stack =  int.Parse(stack);
        
        if(chance == string.Empty)
            currentBuffData._chance = int.Parse(useStatusEffect._chance);
        else
            currentBuffData._chance = int.Parse(chance);
        
        if (useStatusEffect._duration_type == "always")
            currentBuffData._permanent = true;
        else
            currentBuffData._permanent = false;

        // The buff gets its own Status from the prototype and adds the effect's stats onto it, so
        // later changes to the buff's stats leave the definition's Status untouched.
        Status currentStatus = (Status)Instantiate(_prototype_status);
        currentBuffData._status = currentStatus;
        currentStatus.transform.parent = currentBuffData.gameObject.transform;
        
        if(useStatusEffect._status!=null)
            currentBuffData._status.PlusNewStatus(useStatusEffect._status);
        
        currentBuffData._buffIconName = useStatusEffect._type;
        // The icon name is the type plus "_up" for a positive value or "_down" for a negative one;
        // type "atk" with value "-10" gives "atk_down".
        if (useStatusEffect._atr_value != string.Empty && useStatusEffect._atr_value != "0")
        {
            if (float.Parse(useStatusEffect._atr_value) > 0.0f)
                currentBuffData._buffIconName += "_up";
            else
                currentBuffData._buffIconName += "_down";
        }
        // The replace runs after the suffix, so attribute "poison" with value "1" turns
        // "anti_status_up" into "anti_poison_up".
        if (useStatusEffect._type == "anti_status")
            currentBuffData._buffIconName = currentBuffData._buffIconName.Replace("status", useStatusEffect._attribute);

        return currentBuffData;
    }

	/// <summary>
	/// Returns null for an empty id. Otherwise the first two characters pick the bucket, and an id
	/// missing from that bucket makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public StatusEffect Find_StatusEffect(string statusEffectId)
	{
		StatusEffect result = null;
		if(statusEffectId!=string.Empty)
		{
			result = _list [_indexList[int.Parse(statusEffectId.Substring(0, 2))][statusEffectId]];
		}
		return result;
	}

}
