using UnityEngine;
using UnityEngine.UI;

public class RateUsScreenController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LazyClicked()
    {
        AnalyticsHelper.DeveloperRateUsDone(false);
        Destroy(gameObject);
    }

    public void RateUsClicked()
    {
        AnalyticsHelper.DeveloperRateUsDone(true);
        // Rating sends two events: the prompt outcome, then the click tagged with the
        // LevelFinished progress value.
        AnalyticsHelper.RateUsClicked(GameData.GetData(DataKey.LevelFinished));
        Application.OpenURL(Constants.GetCurrentPlatformAppLink());
        Destroy(gameObject);
    }
}
