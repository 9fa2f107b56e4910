/*
 * Reads each REWARD row of an XML table into a Reward component on a new GameObject, parents it
 * under this manager and appends it to _list. Every value stays text, gold, gem, energy and their
 * weights included, so whoever draws a reward parses them. The whole table is read before the
 * coroutine's only yield, so _list is already filled after the caller's first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reward rows are components on their own objects under this manager; each ITEM child adds one
/// entry to the id, amount and weight lists.
/// </summary>
public class RewardManager : MonoBehaviour
{
	public List<Reward> _list = new List<Reward>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "REWARD"))
		{
			Reward reward = new GameObject().AddComponent<Reward>();
			reward._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			reward._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			reward._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			reward._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			reward._get_reward_type = GameDataUtility.getAttributeFromXmlNode(_element, "GET_REWARD_TYPE", string.Empty);
			reward._gold = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD", "0");
			reward._gold_weight = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD_WEIGHT", "0");
			reward._gem = GameDataUtility.getAttributeFromXmlNode(_element, "GEM", "0");
			reward._gem_weight = GameDataUtility.getAttributeFromXmlNode(_element, "GEM_WEIGHT", "0");
			reward._energy = GameDataUtility.getAttributeFromXmlNode(_element, "ENERGY", "0");
			reward._energy_weight = GameDataUtility.getAttributeFromXmlNode(_element, "ENERGY_WEIGHT", "0");
			reward._exp = GameDataUtility.getAttributeFromXmlNode(_element, "EXP", "0");
			reward._job_exp = GameDataUtility.getAttributeFromXmlNode(_element, "JOB_EXP", "0");
			// The MULTIPLIER attribute lands in _multilier and is given "1" for a missing value,
			// where the other numeric fields are given "0".
			reward._multilier = GameDataUtility.getAttributeFromXmlNode(_element, "MULTIPLIER", "1");
			reward._adder = GameDataUtility.getAttributeFromXmlNode(_element, "ADDER", "0");
			reward._reward_item_id = new List<string>();
			reward._reward_item_amount = new List<string>();
			reward._reward_item_weight = new List<string>();
			// Each ITEM appends to all three lists in the same step, so index i of each list
			// describes the same item; a new per-item field must be added here too or the indexes
			// drift apart.
			foreach (XmlNode _itemElement in _element.SelectNodes("ITEM"))
			{
				reward._reward_item_id.Add(GameDataUtility.getAttributeFromXmlNode(_itemElement, "ID", string.Empty));
				reward._reward_item_amount.Add(GameDataUtility.getAttributeFromXmlNode(_itemElement, "AMOUNT", "1"));
				reward._reward_item_weight.Add(GameDataUtility.getAttributeFromXmlNode(_itemElement, "WEIGHT", "0"));
			}
			// Rows that share an ID give objects with the same name, but _list keeps each of them.
			reward.gameObject.name = "Reward-" + reward._id;
			reward.transform.parent = this.transform;
			_list.Add(reward);
		}
		yield return null;
	}
}
