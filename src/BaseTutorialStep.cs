/*
 * Runs a fixed list of sub-steps one at a time. StartTutorial resets the cursor to -1 and
 * advances. Each DoNextTutorialStep starts the next sub-step, passing this step as its owner. Once
 * past the last sub-step, it reports completion to TutorialManager.
 */
using System;
using System.Collections.Generic;

public class BaseTutorialStep
{
	private int index;

	protected List<BaseTutorialSubStep> SubSteps = new List<BaseTutorialSubStep>();

	public BaseTutorialStep()
	{
	}

	public virtual void StartTutorial()
	{
		index = -1;
		DoNextTutorialStep();
	}

	public void SkipTutorialStep()
	{
		DoNextTutorialStep();
	}

	public virtual void DoNextTutorialStep()
	{
		// An empty list and a cursor already on the last sub-step both end the tutorial.
		if (SubSteps.Count > 0 && SubSteps.Count - 1 > index)
		{
			index++;
			Logger.Log(LogMode.Warning, LoggerLogType.Tutorial, string.Format("start {0}", SubSteps[index].GetType()));
			SubSteps[index].StartSubStep(this);
		}
		else
		{
			TutorialComplited();
		}
	}

	public virtual void TutorialComplited()
	{
		TutorialManager.TutorialComplited(GetType());
		Logger.Log(LogMode.Normal, LoggerLogType.Tutorial, GetType(), " complited");
	}

	public void GoToTutorialStep(Type type)
	{
		for (int i = 0; i < SubSteps.Count; i++)
		{
			if (SubSteps[i].GetType() == type)
			{
				// Set one below the match so the next advance increments onto it: a match at 3
				// sets 2, then SubSteps[3] starts.
				index = i - 1;
				return;
			}
		}
		UnityEngine.Debug.LogError("No such type in list " + type);
	}
}
