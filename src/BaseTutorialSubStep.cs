/*
 * Base for tutorial sub-steps: StartSubStep stores the owning step and calls PrepareRequirements,
 * which by default goes straight to ProcessSubStep, and CompliteSubStep hands control back by
 * advancing the owning step.
 */
using UnityEngine;

public abstract class BaseTutorialSubStep
{
    protected BaseTutorialStep mainStep;

    public virtual void StartSubStep(BaseTutorialStep _mainStep)
    {
        mainStep = _mainStep;

        PrepareRequirements();
    }

    public virtual void PrepareRequirements()
    {
        ProcessSubStep();
    }

    public abstract void ProcessSubStep();

    public virtual void CompliteSubStep()
    {
        if (mainStep != null)
        {
            mainStep.DoNextTutorialStep();
        }
        else
        {
            // If a sub-step completes before StartSubStep has run, mainStep is null and only an
            // error is logged.
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "no main step for tutorial substep " + GetType());
        }
    }

    public static TutorialPanel GetPanel()
    {
        return ScreenController.Instance.Show<TutorialPanel>(false);
    }
}
