/*
 * Names the tutorial's two steps and its finished state.
 */
namespace GameResources.Scripts.Tutorial
{
    public enum TutorialSteps
    {
        Step1,
        Step2,
        Finished
    }
}
