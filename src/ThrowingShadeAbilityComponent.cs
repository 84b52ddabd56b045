/*
 * Ability that finds the first damagable in a distance and angle cone in front of its actor and
 * plays the attack art toward it. When the art reports the targets it hit, each one may get a
 * sub-attack effect, decided by a random roll. Init stores the ability model and refreshes attack
 * stats from the actor model before the base setup runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class ThrowingShadeAbilityComponent : BaseAbilityComponent
	
	{
		[SerializeField]
		private float angleOffset;

		[SerializeField]
		
		private float chanse = 0.5f;
		
		[SerializeField]
		private BaseSubAttack subAttack;

		[SerializeField] private float distance = 30f;
		[SerializeField] private float angle = 180;

		protected  AbilityModel abilityModel;
		public override void Init(AbilityModel modelToApply, ActorModel model)
		{
			abilityModel = modelToApply;
			OnModelUpdated(model);
			base.Init(modelToApply, model);
		}

		protected override List<ModelHolderComponent> GetAllApplyables()
		{
			if (_baseActor == null)
			{
				return null;
			}
			if (_baseActor.Owner == null)
			{
				return null;
			}

			var list = new List<ModelHolderComponent>();
			// Distance is passed squared, e.g. 30 becomes 900; the attack group comes from the
			// owner's current model.
			var damagable =  GameManager.Instance.DamagablesHolder.GetFirstDamagable(_baseActor.Transform, _baseActor.ForwardDirection, modelComponent.LastCalculatedModel.groupAttackId, distance * distance, angle, angleOffset);
			if (damagable == null)
			{
				// No target yields null rather than an empty list.
				return null;
			}

			if (damagable.ModelComponent == null)
			{
				return null;
			}
			list.Add(damagable.ModelComponent); 
			return list;
			;

		}
		
	
		protected override  void PlayAttackArt(List<ModelHolderComponent> listToApply)
		{
			if (attackArt == null)
			{
				// The argument is a List<ModelHolderComponent>, so this binds to the inherited
				// ApplayEffect, not the overload below that takes attack results.
				ApplayEffect(listToApply);
				return;
			}
			if (listToApply.Count == 0)
			{
				return;
			}
			if (modelComponent == null || modelComponent.LastCalculatedModel == null)
			{
				ApplayEffect(listToApply);
				return;
			}

			// The callback hands the art's hit results to the overload below.
			attackArt.StartAttack(modelComponent.LastCalculatedModel, null, _tr, listToApply[0].transform,
				ActorDirectionAttackForwardDirection, ActorDirectionImageOffest,
				(damagables) => { ApplayEffect(damagables); }, 1.0f);
		}

		
		protected  void ApplayEffect(List<KeyValuePair<DamagableComponent, AttackType>> listToApply)
		{
			foreach (var enemyKeyValuePair in listToApply)
			{
				float rand = UnityEngine.Random.Range(0, 1f);
				// A target is affected only when the roll is at most chanse, e.g. about half of
				// them at 0.5.
				if (rand > chanse)
				{
					continue;
				}

				// The copy is parented to the target and destroyed when its own callback fires.
				var artToPlay = Instantiate(subAttack, subAttack.transform.position, subAttack.transform.rotation, enemyKeyValuePair.Key.transform);
				artToPlay.gameObject.SetActive(true);
				artToPlay.StartSubAttack(modelComponent.LastCalculatedModel, enemyKeyValuePair.Key.transform, enemyKeyValuePair.Key.transform,
					1.0f,
					ActorDirectionAttackForwardDirection, ActorDirectionImageOffest,
					(damagables) =>
					{
						Destroy(artToPlay.gameObject);
						return;
					});

			}
		}
	}
