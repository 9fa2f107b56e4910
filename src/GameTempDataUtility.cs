using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// Sample opponents, friend, champions and storage for CLIENT (offline) mode, built the way the
/// server would send them. Jobs are numbered as in skill and item ids: 1 warrior, 2 mage, 3 thief,
/// 4 ranger. The offline opponent has id 99, the id PVP_UI_Controller.VS looks up, and so has the
/// offline friend, the id VisitCharacterController.ShowFriendData looks up.
/// </summary>
public class GameTempDataUtility
{
	public const int PVPENEMY_ID = 99;
	public const int FRIEND_ID = 99;
	private static readonly string[] JOBS = { "Warrior", "Mage", "Thief", "Ranger" };

	private static string JobName(int jobIndex)
	{
		return JOBS[Mathf.Clamp(jobIndex, 1, JOBS.Length) - 1];
	}

	/// <summary>
	/// A level-10 character of the given job wearing the starting weapon and armor of that job
	/// (items 1000j00 and 2000j00) and knowing its first combo (skill group 2j011).
	/// </summary>
	private static CharacterData CreateCharacterData(int characterId, string name, int jobIndex)
	{
		int job = Mathf.Clamp(jobIndex, 1, JOBS.Length);
		BaseStatus baseStatus = new BaseStatus(300 + 20 * job, 3, 30 + 5 * job, 10f, 10 + 2 * job, 5f, 150f,
			0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
		ArrayList equipment = new ArrayList() {
			new Inventory(1, 1000000 + job * 100, string.Empty, 1, true, new ArrayList()),
			new Inventory(2, 2000000 + job * 100, string.Empty, 1, true, new ArrayList())
		};
		ArrayList learnedSkill = new ArrayList() { new LearnedSkill(int.Parse("2" + job + "011"), 0, new ArrayList()) };
		return new CharacterData(characterId, name, 10, "Male", JobName(job), 5, 100f, 100f, 100f, 100f, 100f, 100f,
			0f, 0, 0f, 0, string.Empty, 0f, baseStatus, equipment, learnedSkill, new ArrayList());
	}

	public static PvpCharacter ChoosePvPEnemy(int jobIndex)
	{
		PvpCharacter enemy = new PvpCharacter();
		enemy.setCharacterData(CreateCharacterData(PVPENEMY_ID, "Enemy", jobIndex));
		enemy.setPvpRank(1);
		enemy.setPvpScore(1000);
		return enemy;
	}

	public static PvpCharacter RandomPvPEnemy()
	{
		return ChoosePvPEnemy(Random.Range(1, JOBS.Length + 1));
	}

	public static CharacterData SelectFriend()
	{
		return CreateCharacterData(FRIEND_ID, "Friend", 1);
	}

	/// <summary>
	/// One champion of each job, ranked in job order.
	/// </summary>
	public static List<DisplayCharacterScore> SelectChampionList()
	{
		List<DisplayCharacterScore> championList = new List<DisplayCharacterScore>();
		for (int job = 1; job <= JOBS.Length; job++)
		{
			DisplayCharacter champion = new DisplayCharacter(90 + job, "Champion" + job, "Male", JobName(job), 50,
				1000000 + job * 100, 2000000 + job * 100, 0, 0);
			championList.Add(new DisplayCharacterScore(champion, 1000 - job * 100, job));
		}
		return championList;
	}

	public static List<Storage> SetStorageData()
	{
		return new List<Storage>() {
			new Storage(1, 1000100, string.Empty, 1, new ArrayList()),
			new Storage(2, 6000100, string.Empty, 5, new ArrayList())
		};
	}
}
