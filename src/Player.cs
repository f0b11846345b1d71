/*
 * The player creature. Each Update picks a destination from the mouse, moves toward it and reports
 * its position to the CreatureController. Touching edible food adds its DNA through the
 * Controller, and changes to health or stamina refresh the UI bars. Begin applies the Progress
 * body shape and refills health and stamina.
 */
using UnityEngine;

public class Player : Creature
{
    [Header("Requirement")]
    public CreatureController creatureController;
    [Header("State")]
    public float stamina;
    Vector2 destination;

    public void Begin()
    {
        CreatureLoader.Fill(this, true);
        health = maxHealth;
        stamina = 100;
    }
    void Start()
    {
        // Starting at its own position keeps the player still until the first press.
        destination = rigidbody.position;
    }
    void Update()
    {
        // Control type 0 walks to the last point pressed, 1 follows the pointer while it is held.
        if (Info.controlType == 0 ? Input.GetMouseButtonDown(0) : Input.GetMouseButton(0))
            destination = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        else if (Info.controlType == 1)
            destination = rigidbody.position;
        MoveTowards(destination);
        creatureController.SetPosition(rigidbody.position);
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        IFood food = collision.GetComponent<IFood>();
        if (food == null || !food.IsEatable(this))
            return;
        // Eat destroys a Fruit, so its DNA is read from the returned Food.
        Library.controller.SetDNA(food.Eat().dna);
        // Having grown, the player may no longer be prey for those hunting it.
        CreatureController.SendInformationToAggressors(carrion);
    }
    public Vector3 GetPosition()
    {
        return rigidbody.position;
    }
    public override float GetSize()
    {
        return startSize + Library.controller.DNA;
    }
    public override void SetHealth(float delta)
    {
        base.SetHealth(delta);
        Library.ui.UpdateHealthBar();
    }
    public void SetStamina(float delta)
    {
        // Stamina stays within 0 to 100, so 95 plus 10 gives 100.
        stamina = Mathf.Clamp(stamina + delta, 0, 100);
        Library.ui.UpdateStaminaBar();
    }
    public override void Death()
    {
        Library.controller.Defeat();
    }
}
