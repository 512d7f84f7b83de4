using UnityEngine;
using BeastBreaker.Data;

namespace BeastBreaker
{
    public class GlobalGameData : MonoBehaviour
    {
        static GlobalGameData instance;
        public static GlobalGameData I
        {
            get
            {
                if (instance == null)
                {
                    GameObject instanceObj = new GameObject("GlobalGameData");
                    instance = instanceObj.AddComponent<GlobalGameData>();
                    DontDestroyOnLoad(instanceObj);
                }
                return instance;
            }
        }

        void OnDestroy()
        {
            instance = null;
        }

        public AvatarData avatarData { get; private set; }

        public void NewGame()
        {
            // Replaces any previous avatar data, so it is not kept between games; renownLevel
            // starts at 6.
            avatarData = new AvatarData()
            {
                renownLevel = 6
            };
        }
    }
}
