using UnityEngine;

public static class CreatureLoader
{
    public static void Fill(Creature creature, bool player)
    {
        for (int i = 0; i < Progress.bodyShape.Length; i++)
            creature.skeleton[i].localScale = new Vector3(Progress.bodyShape[i], 1, Progress.bodyShape[i]);
        creature.meatEater = Progress.foodType == 0;
        // Creatures shown in the menu are neither eaten nor feared.
        creature.untouchable = !player;
    }
}
