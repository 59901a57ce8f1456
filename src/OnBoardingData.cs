using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// On boarding data.
/// </summary>
public class OnBoardingData
{
    /// <summary>
    /// Current on boarding step.
    /// </summary>
    public OnBoardingStep CurrentStep { get; private set; }

    /// <summary>
    /// Project Dependent steps to be checked and validated.
    /// </summary>
    public List<string> CustomSteps { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="OnBoardingData"/> class.
    /// </summary>
    public OnBoardingData()
    {
        CustomSteps = new List<string>();
        CurrentStep = OnBoardingStep.None;
    }

    /// <summary>
    /// Sets the specified step as the current onboarding step.
    /// </summary>
    /// <param name="p_step">On boarding step.</param>
    public bool SetStep(OnBoardingStep p_step)
    {
        // Steps only move forward in enum order. Returning false tells the caller that nothing
        // changed and no save is needed.
        if (CurrentStep >= p_step)
        {
            return false;
        }

        CurrentStep = p_step;

        return true;
    }

    /// <summary>
    /// remove a custom project dependent step from our list
    /// </summary>
    /// <param name="p_step">custom on boarding step</param>
    public bool RemoveCustomStep(string p_step)
    {
        if (!CustomSteps.Contains(p_step))
        {
            return false;
        }

        CustomSteps.Remove(p_step);
        return true;
    }

    /// <summary>
    /// Set the custom project dependent steps and save them in our list. 
    /// </summary>
    /// <param name="p_step">Custom on boarding step.</param>
    public bool SetCustomStepCompleted(string p_step)
    {
        // Duplicate names are ignored, so the list holds each step at most once.
        if (CustomSteps.Contains(p_step))
        {
            return false;
        }

        CustomSteps.Add(p_step);
        return true;
    }

    /// <summary>
    /// Has it completed the specified step?
    /// </summary>
    /// <returns><c>true</c>, if completed step, <c>false</c> otherwise.</returns>
    /// <param name="p_step">Step to validate.</param>
    public bool HasCompletedStep(OnBoardingStep p_step)
    {
        // A later step in enum order also counts as completing every earlier one.
        return CurrentStep >= p_step;
    }

    /// <summary>
    /// Has it completed the specified Custom step?
    /// </summary>
    /// <returns><c>true</c>, if completed step, <c>false</c> otherwise.</returns>
    /// <param name="p_step">Step to validate.</param>
    public bool HasCompletedCustomStep(string p_step)
    {
        return CustomSteps.Contains(p_step);
    }

    /// <summary>
    /// Resets the data.
    /// </summary>
    public void ResetData()
    {
        // Resets to NewPlayer, not None, so the controller's None check does not trigger another
        // reset.
        CurrentStep = OnBoardingStep.NewPlayer;

        if (CustomSteps != null)
        {
            CustomSteps.Clear();
        }
    }

    public void ParseData(string p_onboardingData)
    {
        JsonData data = JsonMapper.ToObject(p_onboardingData);

        if (data["CurrentStep"] != null)
        {
            int step = (int)data["CurrentStep"];
            // Stored numbers that are not defined in OnBoardingStep are ignored, and CurrentStep
            // keeps its prior value.
            if (Enum.IsDefined(typeof(OnBoardingStep), step))
            {
                CurrentStep = (OnBoardingStep)step;
            }
        }

        // The custom list is emptied even when the stored array is absent or empty.
        if (CustomSteps == null)
        {
            CustomSteps = new List<string>();
        }
        else
        {
            CustomSteps.Clear();
        }

        if (data["CustomSteps"] != null && data["CustomSteps"].IsArray && data["CustomSteps"].Count > 0)
        {
            for (int i = 0; i < data["CustomSteps"].Count; ++i)
            {
                CustomSteps.Add((string)data["CustomSteps"][i]);
            }
        }
    }

    public string ToJson()
    {
        // Serializes the public properties by name; ParseData reads the same names back.
        return JsonMapper.ToJson(this);
    }

    public override string ToString()
    {
        return string.Format("[OnBoardingData: CurrentStep={0}, CustomSteps={1}]", CurrentStep.ToString(), CustomSteps == null ? "null" : string.Join(";", CustomSteps.ToArray()));
    }
}
