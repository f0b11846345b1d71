/*
 * Drives the Game scene through the Play runner and asserts on several areas: stage setup from the
 * mission, enemy spawning and leaving, aggressors and fleeing, mushroom growth and eating, carrion
 * rules, hunting, and the pause, win, defeat and revive flows. Enemies are read from
 * CreatureController's static meatEaters and plantEaters lists, and each test starts a scene with
 * Play.Start before touching them. Several tests make the player untouchable, and most run
 * Play.Frames so the scripts can act before the checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Meat eaters come first in the result, then plant eaters.
    /// </summary>
    static Enemy[] Enemies()
    {
        return CreatureController.meatEaters.Concat(CreatureController.plantEaters).ToArray();
    }

    [Fact]
    public void StageSetupFollowsTheMission()
    {
        Play.Start("Game", 10);
        Assert.Equal(4, MapCreator.landId);
        Assert.Equal(1, Info.enemyAbilityLevel);
        // Mission 10 is shown as Stage 11, so the stage number shown is the mission plus one; in
        // the win test below, mission 1 shows Stage 2.
        Assert.Equal("Stage 11", Play.Find<Initializer>().stageInfoText.text);
        CreatureController creatures = Library.player.creatureController;
        // For this mission the first meat enemy is expected to be prefab 5 of the initializer's
        // list, with start sizes -1 to 2 for meat eaters and -1 and 1 for plant eaters.
        Assert.Equal(Play.Find<Initializer>().meatEnemies[5], creatures.meatEnemies[0]);
        Assert.Equal(new float[] { -1, 0, 1, 2 }, creatures.meatEnemies.Select(e => e.GetComponent<Creature>().startSize));
        Assert.Equal(new float[] { -1, 1 }, creatures.plantEnemies.Select(e => e.GetComponent<Creature>().startSize));
        Assert.Equal(0.25f, CreatureController.probabilityOfWeakPlantEater);
    }

    [Fact]
    public void EnemiesSpawnOnEmptyTerrainUpToElevenAndLeaveWithTheRing()
    {
        Play.Start("Game");
        Library.player.untouchable = true;
        int spawned = Enemies().Length;
        // Every cell is blocked as terrain, so 30 frames are expected to add no enemy.
        for (int x = 0; x < Map.width; x++)
            for (int y = 0; y < Map.height; y++)
                Map.Block(x, y, GridType.Terrain);
        Play.Frames(30);
        Assert.Equal(spawned, Enemies().Length);

        // After Map.Begin is called again with the same size, 200 frames are expected to bring the
        // enemy count to eleven, and the controller's counter must match the lists.
        Map.Begin(Map.width, Map.height);
        Play.Frames(200);
        Assert.Equal(11, Enemies().Length);
        Assert.Equal(11, Library.creatureController.amountOfEnemies);

        Enemy leaving = Enemies()[0];
        // Moving an enemy 100 units along x takes it out of the ring, so after one frame it is
        // expected to be destroyed, gone from the lists, and no longer counted.
        leaving.rigidbody.position += new Vector2(100, 0);
        Play.Frames(1);
        Assert.False(leaving);
        Assert.DoesNotContain(leaving, Enemies());
        Assert.Equal(Enemies().Length, Library.creatureController.amountOfEnemies);
    }

    [Fact]
    public void AggressorsStopWhenThePlayerOutgrowsThemAndFleeWhenItIsDangerous()
    {
        Play.Start("Game");
        Play.Frames(30);
        Player player = Library.player;
        Enemy hunter = Enemies()[0];
        // The meat eater list is left holding just this enemy, a size 1 hunter that targets the
        // player.
        CreatureController.meatEaters.Clear();
        CreatureController.meatEaters.Add(hunter);
        hunter.meatEater = true;
        hunter.startSize = 1;
        hunter.target = player.carrion;
        player.meatEater = false;
        player.startSize = 5;
        CreatureController.SendInformationToAggressors(player.carrion);
        // A player of size 5 that eats no meat has outgrown the hunter, so the hunter is expected
        // to drop its target.
        Assert.Null(hunter.target);

        hunter.target = player.carrion;
        player.meatEater = true;
        CreatureController.SendInformationToAggressors(player.carrion);
        float distance = Vector2.Distance(hunter.rigidbody.position, player.rigidbody.position);
        Play.Frames(20);
        Assert.Null(hunter.target);
        // Once this large player eats meat it is dangerous, so the hunter is expected to flee: 20
        // frames must add more than one unit of distance.
        Assert.True(Vector2.Distance(hunter.rigidbody.position, player.rigidbody.position) > distance + 1);
    }

    [Fact]
    public void MushroomsGrowUpToFiftyOnEmptySoilAndAPlantEaterEatsThem()
    {
        Play.Start("Game");
        Library.player.untouchable = true;
        MushroomController mushrooms = Play.Find<MushroomController>();
        // Starting the counter at 48 leaves room for two more mushrooms, and the counter is
        // expected to stop at 50.
        mushrooms.amountOfMushrooms = 48;
        Play.Frames(60);
        Assert.Equal(50, mushrooms.amountOfMushrooms);
        Fruit[] fruits = Engine.Objects.Select(o => o.GetComponent<Fruit>()).Where(f => f != null).ToArray();
        Assert.Equal(3, fruits.Length);
        Assert.All(fruits, f => Assert.True(Map.IsEmpty(f.transform.position, GridType.Soil)));
        // One the player walks away from stays, its slot still taken.
        fruits[1].transform.position = Library.player.transform.position;
        Play.Frames(2);
        Library.player.rigidbody.position += new Vector2(100, 0);
        Play.Frames(3);
        Assert.True(fruits[1]);

        // A meat-eating player standing on the fruit is expected to leave it alone.
        Library.player.meatEater = true;
        Library.player.rigidbody.position = fruits[0].transform.position;
        Play.Frames(2);
        Assert.True(fruits[0]);
        Library.player.meatEater = false;
        // Stepping 5 units away for two frames lets the overlap end, so moving back counts as a
        // new contact; the stub's Physics2D.Step sends OnTriggerEnter2D only for pairs that were
        // not touching on the step before.
        Library.player.rigidbody.position += new Vector2(5, 0);
        Play.Frames(2);
        Library.player.rigidbody.position = fruits[0].transform.position;
        Enemy hunter = Object.Instantiate(Library.player.creatureController.meatEnemies[3]).GetComponent<Enemy>();
        hunter.Begin(fruits[0].transform.position + new Vector3(10, 0));
        CreatureController.meatEaters.Add(hunter);
        hunter.target = Library.player.carrion;
        // After the plant-eating player eats the fruit, the test expects the hunter's target to be
        // cleared, a new Fruit to fill the freed slot, and DNA to reach 0.1 (compared to 4
        // digits).
        Play.Frames(2);
        Assert.Null(hunter.target);
        // The slot it frees is taken again at once.
        Assert.False(fruits[0]);
        Assert.Contains(Engine.Objects, o => o.GetComponent<Fruit>() != null && !fruits.Contains(o.GetComponent<Fruit>()));
        Assert.Equal(0.1f, Library.controller.DNA, 4);
    }

    [Fact]
    public void CarrionHurtsThePlayerKillsAnEnemyAndIsEatenBySizeAndDiet()
    {
        Play.Start("Game");
        Play.Frames(10);
        Player player = Library.player;
        Enemy enemy = Enemies()[0];
        enemy.meatEater = true;
        enemy.startSize = 1;
        player.meatEater = true;
        // Each check changes one input at a time: untouchable on one side, then the enemy's size
        // from 1 to -1, then the player's diet.
        Assert.True(player.carrion.IsEatable(enemy));
        Assert.True(enemy.carrion.IsDangerous(player));
        Assert.False(enemy.carrion.IsEatable(player));
        player.untouchable = true;
        Assert.False(player.carrion.IsEatable(enemy));
        enemy.untouchable = true;
        Assert.False(enemy.carrion.IsDangerous(player));
        enemy.untouchable = false;
        enemy.startSize = -1;
        Assert.True(enemy.carrion.IsEatable(player));
        Assert.False(enemy.carrion.IsDangerous(player));
        player.meatEater = false;
        Assert.False(enemy.carrion.IsEatable(player));

        player.carrion.Eat();
        // The bar's x scale is expected to be health over 100, so health 60 gives 0.6.
        Assert.Equal(60, player.health);
        Assert.Equal(new Vector3(0.6f, 1, 1), Play.Find<UI>().healthBar.localScale);
        int count = Library.creatureController.amountOfEnemies;
        enemy.carrion.Eat();
        // One frame is run because the stub's Destroy only queues the object, and it reads as
        // false only after the engine has handled that queue.
        Play.Frames(1);
        Assert.False(enemy);
        Assert.Equal(count - 1, Library.creatureController.amountOfEnemies);
    }

    [Fact]
    public void MeatEatersHuntAndBiteThePlayer()
    {
        Play.Start("Game");
        Play.Frames(30);
        Enemy hunter = Enemies()[0];
        hunter.meatEater = true;
        hunter.startSize = 2;
        hunter.target = null;
        Play.Frames(1);
        Assert.Equal(Library.player.carrion, hunter.target);
        // Placed 2.5 units from the player, the hunter is expected to bite within 10 frames and to
        // spawn a copy of EnemySound; the "(Clone)" suffix is the one the stub's Instantiate
        // appends.
        hunter.rigidbody.position = Library.player.rigidbody.position + new Vector2(2.5f, 0);
        Play.Frames(10);
        Assert.Equal(60, Library.player.health);
        Assert.Contains(Engine.Objects, o => o.name == "EnemySound(Clone)");
    }

    [Fact]
    public void EscapePausesWinsMoveOnAndDefeatOffersOneReviveWhenOnline()
    {
        Play.Start("Game");
        Controller controller = Library.controller;
        // A frame runs after each press so the script can read the key; the first Escape freezes
        // time and opens the menu, and the second undoes both.
        Engine.Key(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(0, Time.timeScale);
        Assert.True(controller.menu.activeSelf);
        Engine.Key(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(1, Time.timeScale);
        Assert.False(controller.menu.activeSelf);

        // A DNA of 1 is expected to complete the stage and freeze time, and Restart then saves
        // mission 1, shown as Stage 2.
        controller.SetDNA(1);
        Assert.Equal("Stage Completed", controller.gameOver.GetComponentInChildren<Text>().text);
        Assert.Equal(0, Time.timeScale);
        controller.Restart();
        Progress.Load();
        Assert.Equal(1, Progress.mission);
        Assert.Equal("Stage 2", Play.Find<Initializer>().stageInfoText.text);

        // Health forced below zero ends the run with Revive offered; after going offline, a second
        // Defeat is expected to hide the Revive button.
        Library.player.SetHealth(-100);
        Assert.Equal("Game Over", Library.controller.gameOver.GetComponentInChildren<Text>().text);
        Assert.True(Library.controller.gameOver.transform.Find("Revive").gameObject.activeSelf);
        Application.internetReachability = NetworkReachability.NotReachable;
        Library.controller.Defeat();
        Assert.False(Library.controller.gameOver.transform.Find("Revive").gameObject.activeSelf);
    }

    [Fact]
    public void TheLastStageGoesBackToTheMenu()
    {
        // Mission 39 is expected to be the last: winning it gives a different message, and Restart
        // leads back to the menu scene.
        Play.Start("Game", 39);
        Library.controller.SetDNA(1);
        Assert.Equal("Last Level Reached", Library.controller.gameOver.GetComponentInChildren<Text>().text);
        Library.controller.Restart();
        Assert.NotNull(Play.Find<MainMenu>());
    }

    [Fact]
    public void TheRewardedVideoRevivesOnce()
    {
        Play.Start("Menu");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        Library.player.SetHealth(-100);
        Library.controller.RewardVideo();
        // The 40 frames give the revive time to finish. It is expected to refill health and
        // stamina to 100, set timeScale back to 1, and hide both the game over panel and the
        // loading text.
        Play.Frames(40);
        Assert.Equal(100, Library.player.health);
        Assert.Equal(100, Library.player.stamina);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Library.controller.gameOver.activeSelf);
        Assert.False(Library.controller.loadingText.activeSelf);

        // A second defeat after one revive is expected to no longer offer Revive, even while
        // online.
        Library.controller.Defeat();
        Assert.False(Library.controller.gameOver.transform.Find("Revive").gameObject.activeSelf);
    }
}
