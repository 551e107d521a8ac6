/*
 * Checks how GameManagerScript's private readLevel turns level JSON into ObjectInfo entries with
 * their movement actions for a difficulty. Read builds the same small host as DataFilesTests, but
 * with an inline TextAsset. Parallel runs are off for the whole assembly, as the tests share the
 * static Host state.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelReadingTests
{
	static List<ObjectInfo> Read(string json, int diff)
	{
		Host.Reset();
		new GameObject("Manager").AddComponent<ManagerScript>().diff = diff;
		GameManagerScript gms = Host.Prefab("Game").AddComponent<GameManagerScript>();
		gms.levelAsset = new TextAsset(json);
		typeof(GameManagerScript).GetMethod("readLevel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gms, null);
		return (List<ObjectInfo>)typeof(GameManagerScript).GetField("listObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gms);
	}

	[Fact]
	public void ALevelIsReadIntoItsObjectsAndMovements()
	{
		string json = @"{""level"":{""object"":[
			{""type"":""enemy"",""id"":""1"",""time"":""0.5"",""x"":""160"",""y"":""500"",""rate"":""0.3"",""nb"":""2"",""nbHard"":""4"",
			 ""movement"":[{""type"":""linear"",""endX"":""160"",""endY"":""-40""},
			               {""type"":""repeater"",""nb"":""0"",""movement"":[{""type"":""pause"",""time"":""1""}]}]},
			{""type"":""bonus"",""id"":""shield"",""time"":""2"",""x"":""100"",""y"":""500"",""rate"":""0"",""nb"":""1"",""nbEasy"":""0""}]}}";

		// On easy, the shield bonus with nbEasy 0 is dropped and the enemy keeps nb 2; the
		// repeater's nb of 0 is read as 1.
		List<ObjectInfo> easy = Read(json, 0);
		Assert.Single(easy);
		Assert.Equal(2, easy[0].nb);
		Assert.Equal(0.5f, easy[0].time);
		Assert.Equal(new Vector3(160, 500, -2), easy[0].pos);
		LinearAction line = Assert.IsType<LinearAction>(easy[0].listMvt[0]);
		Assert.Equal(new Vector2(160, -40), line.endPos);
		RepeaterAction repeat = Assert.IsType<RepeaterAction>(easy[0].listMvt[1]);
		Assert.Equal(1, repeat.nb);
		Assert.Equal(1f, Assert.IsType<PauseAction>(repeat.listMvt[0]).timePause);

		// On hard, nbHard 4 replaces nb 2 and the shield bonus is kept.
		List<ObjectInfo> hard = Read(json, 2);
		Assert.Equal(2, hard.Count);
		Assert.Equal(4, hard[0].nb);
		Assert.Equal("shield", hard[1].id);
	}
}
