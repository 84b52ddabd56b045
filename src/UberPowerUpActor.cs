/*
 * Turns a pickup into an uber power-up. It sends two pooled missiles across the main snake's head:
 * one downward from half a screen above, then one second later one rightward from half a screen to
 * the left. Both pass at random offsets of up to 150 units.
 */
using System.Collections;
using UnityEngine;

public class UberPowerUpActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        // Run by the GameManager: the pickup is pooled away once picked up, stopping its own coroutines.
        GameManager.Instance.StartCoroutine(ESpawnUber());
    }

    private IEnumerator ESpawnUber()
    {
        int offsetValue = 150;
        // Integer Random.Range excludes the maximum, so the offsets fall between -150 and 149.
        // Both are picked before the first missile.
        var xOffset = Random.Range(-offsetValue, offsetValue);
        var yOffset = Random.Range(-offsetValue, offsetValue);
        var actorsHolder = GameManager.Instance.GameMode.ActorsHolder;

        var missileGO = GameManager.Instance.GamePool.GetPullable("UBER_ATTACK", actorsHolder, "UBER_ATTACK");
        missileGO.transform.localPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.CurrentPosition + new Vector2(xOffset, Screen.height * 0.5f);
        var missile = missileGO.GetComponent<UberlineMissle>();
        // Screen.height / 2 is integer division.
        missile.Setup(new Vector2(0f, -1f), 2f, Screen.height / 2);
        missile.SetAttackType(true);

        // The second missile uses the head's position at that moment, not its position at pickup.
        yield return new WaitForSeconds(1f);

        missileGO = GameManager.Instance.GamePool.GetPullable("UBER_ATTACK", actorsHolder, "UBER_ATTACK");
        missileGO.transform.localPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.CurrentPosition + new Vector2(Screen.width * -0.5f, yOffset);
        missile = missileGO.GetComponent<UberlineMissle>();
        missile.Setup(new Vector2(1f, 0f), 2f, Screen.width / 2);
        missile.SetAttackType(false);
    }
}
