/*
 * Handles the two buttons of a community prompt. Each button reports the choice as the success
 * flag of an analytics event and destroys the prompt. The go button first opens an external page.
 */
using UnityEngine;
using UnityEngine.UI;
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
  public MonoPInvokeCallbackAttribute(System.Type type)
  {
  }
}

public class JoinCommunityScreenController : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LazyClicked()
    {
        AnalyticsHelper.DeveloperCommunityScreenDone(false);
        Destroy(gameObject);
    }

    public void GoClicked()
    {
        AnalyticsHelper.DeveloperCommunityScreenDone(true);
        Application.OpenURL("https://community.example/games");
        Destroy(gameObject);
    }
}
