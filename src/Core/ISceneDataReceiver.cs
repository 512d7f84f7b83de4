namespace BeastBreaker
{
    /// <summary>
    /// Component in a scene that SceneTransitioner hands the SceneData of the transition into it.
    /// </summary>
    public interface ISceneDataReceiver
    {
        void OnReceivedData(SceneData sceneData);
    }
}
