/*
 * Ability that, for each target model holder, spawns a copy of a sub-attack effect under the
 * target, destroys that copy when its callback fires, and adds the ability's effects to the
 * target. When the owner is the main snake, it also starts the first effect on the battle panel.
 * The effects are added in PlayAttackArt; the ApplayEffect override does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class ShieldAbilityComponent : CurrentSnakeModidierAbilityComponent
    {
        [SerializeField] private BaseSubAttack subAttack;
        
        protected override void PlayAttackArt(List<ModelHolderComponent> listToApply)
        {
            if (listToApply.Count == 0)
            {
                return;
            }

            foreach (var target in listToApply)
            {
                // The copy keeps the template's world position and rotation but is parented to the
                // target, so it follows the target.
                var artToPlay = Instantiate(subAttack, subAttack.transform.position, subAttack.transform.rotation, target.transform);
                artToPlay.gameObject.SetActive(true);
                artToPlay.StartSubAttack(modelComponent.LastCalculatedModel, target.transform, target.transform,
                    1.0f,
                    ActorDirectionAttackForwardDirection, ActorDirectionImageOffest,
                    (damagables) =>
                    {
                        Destroy(artToPlay.gameObject);
                        return;
                    });
                target.AddEffect(abilityModel.effects);
            }


            if (_baseActor.Owner.IsMainSnake)
            {
                // Reads effects[0], so abilityModel.effects needs at least one entry when the
                // owner is the main snake.
                card = ScreenController.Instance.GetExistPanel<BattlePanel>()
                    .StartEffect(abilityModel.effects[0]);
            }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Also destroys the whole GameObject this component is attached to.
            Destroy(gameObject);
            
        }

        protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
        {
        }
    }
