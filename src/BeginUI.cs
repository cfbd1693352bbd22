/*
 * Plays a startup splash: StartAction shows the company logo, and Update then steps each frame
 * through CompanyLogo, CollaboLogo and End. Each logo fades its RawImage alpha in and back out
 * over logoBaseTime seconds. When End is reached, ActionEnd turns true for callers to poll.
 * Separately, FixedUpdate eases the FakeLoading fill toward a target that DelayedProgress keeps
 * raising.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeginUI : MonoBehaviour
{
    public static BeginUI instance = null;

    [HideInInspector]
    public bool ActionEnd { get { return actionEnd; } }

    public GameObject objCompanyLogo;
    public GameObject objCollaboLogo;
    public Image FakeLoading;

    public float logoFadeTime = 1.0f;
    public float logoBaseTime = 2.0f;

    bool actionStart = false;
    bool actionEnd = false;

    float addLogoAlpha = 0f;
    float addLogoTime = 0f;

    GameBeginStep BeginStep;

    float TargetProgress;

    void Awake()
    {
        // Only the first instance is stored, and later ones still run Init.
        if( instance == null)
        {
              instance = this;
        }

        Init();
    }

    void Init()
    {
        actionStart = false;
        objCompanyLogo.SetActive(false);
        // Both logos start hidden and fully transparent, so each fade begins from alpha 0.
        SetRawImageAlpha(objCompanyLogo, 0f);
        objCollaboLogo.SetActive(false);
        SetRawImageAlpha(objCollaboLogo, 0f);
        BeginStep = GameBeginStep.CompanyLogo;
    }
    void SetRawImageAlpha(GameObject obj, float alpha)
    {
        Color color = obj.GetComponent<RawImage>().color;
        color.a = alpha;
        obj.GetComponent<RawImage>().color = color;
    }

    void Update()
    {
        // Nothing advances until StartAction sets actionStart, and it is cleared again at End.
        if ( actionStart )
        {
            float deltatime = Time.deltaTime;

            switch(BeginStep)
            {
                case GameBeginStep.CompanyLogo:
                    UpdateCompanyLogoStep(deltatime);     break;
                case GameBeginStep.CollaboLogo:
                    UpdateCollaboLogoStep(deltatime);     break;
                // Reached on the Update after EndCollaboLogoStep, which sets End. From then on the
                // step stops and ActionEnd reports true.
                case GameBeginStep.End:
                    actionStart = false;
                    actionEnd = true;
                    break;
                default:
                    break;
            }
        }
    }

    public void StartAction()
    {
        objCompanyLogo.SetActive(true);
        actionStart = true;
    }

    void UpdateCompanyLogoStep(float deltatime)
    {
        // The alpha is applied before it is updated, so the image shows the previous frame's
        // value.
        SetRawImageAlpha(objCompanyLogo, addLogoAlpha);

        // With logoBaseTime 2 and logoFadeTime 1, alpha rises at 1 per second and is capped at 1
        // by t=1. It holds there until t=1.5, then falls at 2 per second and reaches 0 at t=2,
        // where the step ends.
        if ( addLogoTime <= logoBaseTime - logoFadeTime * 0.5f )
        {
            addLogoAlpha += deltatime / logoFadeTime;
        }
        else
        {
            addLogoAlpha -= deltatime / (logoFadeTime * 0.5f);
        }

        addLogoTime += deltatime;

        if( addLogoAlpha >= 1.0f )
        {
            addLogoAlpha = 1.0f;
        }
        
        if (addLogoTime >= logoBaseTime)
        {
            EndCompanyLogoStep();
        }
    }
    void EndCompanyLogoStep()
    {
        objCompanyLogo.SetActive(false);
        objCollaboLogo.SetActive(true);
        // Resets the shared alpha and timer so the second logo runs the same fade curve from zero.
        addLogoAlpha = 0f;
        addLogoTime = 0f;
        BeginStep = GameBeginStep.CollaboLogo;
    }
    void UpdateCollaboLogoStep(float deltatime)
    {
        SetRawImageAlpha(objCollaboLogo, addLogoAlpha);

        if (addLogoTime <= logoBaseTime - logoFadeTime * 0.5f)
        {
            addLogoAlpha += deltatime / logoFadeTime;
        }
        else
        {
            addLogoAlpha -= deltatime / (logoFadeTime * 0.5f);
        }

        addLogoTime += deltatime;

        if (addLogoAlpha >= 1.0f)
        {
            addLogoAlpha = 1.0f;
        }

        if (addLogoTime >= logoBaseTime)
        {
            EndCollaboLogoStep();
        }
    }

    void EndCollaboLogoStep()
    {
        objCompanyLogo.SetActive(false);
        objCollaboLogo.SetActive(false);
        BeginStep = GameBeginStep.End;
    }

    public void DelayedProgress(float progressPlus)
    {
        Debug.Log(TargetProgress);
        // Targets accumulate, so repeated calls add up. For example, 0.2 and then 0.1 gives a
        // target of 0.3.
        TargetProgress += progressPlus;
    }

    private void FixedUpdate()
    {
        // Each fixed step closes 10% of the gap. From 0 toward 0.3 the fill goes 0.03, then 0.057,
        // and so on. Once the fill passes 0.48, it stops moving.
        if (FakeLoading.fillAmount <= 0.48f)
        {
            FakeLoading.fillAmount = Mathf.Lerp(FakeLoading.fillAmount, TargetProgress, 0.1f);
        }
    }
}
