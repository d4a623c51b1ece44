/*
 * LoadStage clears this object's children, instantiates the table's prefab from the Stage resource
 * path under this transform, and stores its StageData in curStageData.
 */
using UnityEngine;

namespace Stage{
    public class StageManager : SingletonMonoBehaviour<StageManager>
    {
        public bool isEdit;
        public StageData curStageData;

        public override void Init()
        {
            
        }

        public void LoadStage(StageTable stageTable)
        {
            DestroyStage();
            string stageFileName = "Stage/" + stageTable.stageResource;
            curStageData = SingletonMonoBehaviour<ResourceManager>.Instance.LoadAndInstantiate(stageFileName, transform, true).GetComponent<StageData>();
        }

        public void DestroyStage()
        {
            // Unity defers Destroy until the end of the frame, so the old children remain until
            // then.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
