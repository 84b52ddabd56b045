/*
 * Ability that targets only its own actor and, when applied, may restore the owner's last
 * destroyed actor.
 */
using System.Collections.Generic;
using UnityEngine;

public class WOKEAbilityComponent : BaseAbilityComponent
	
	{
		[SerializeField]
		private float chanse = 0.5f;
		
    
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

			// Owners flagged with IgnoreYOLO get no targets, so the ability does nothing for them.
			if (_baseActor.Owner.IgnoreYOLO)
			{
				return null;
			}

			return new List<ModelHolderComponent>() {_baseActor.ModelComponent};

		}


		protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
		{
			// Skips when the roll is below chanse, so the restore happens with probability about 1
			// - chanse, i.e. half the time at 0.5.
			if (chanse > UnityEngine.Random.Range(0, 1f))
			{
				Logger.Log("WOKE skipped");
				return;
			}
			
			_baseActor.Owner.RestoreLastDestroyedActor();
		}
	
	}
