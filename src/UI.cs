/*
 * Scales the health and stamina bars in x by Library.player's share, clamped to 0 to 1, so health
 * 50 of 100 gives x 0.5.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
    [Header("Requirement")]
    public Transform healthBar;
    public Transform staminaBar;

    public void Begin()
    {
        UpdateHealthBar();
        UpdateStaminaBar();
    }
    public void UpdateHealthBar()
    {
        Scale(healthBar, Library.player.health / Library.player.maxHealth);
    }
    public void UpdateStaminaBar()
    {
        Scale(staminaBar, Library.player.stamina / 100);
    }
    static void Scale(Transform bar, float share)
    {
        bar.localScale = new Vector3(Mathf.Clamp01(share), 1, 1);
    }
}
