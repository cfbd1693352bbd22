/*
 * Splits a jar of MaxVolume units among cups that take four or three units each, and sets the jar
 * sprite's height in proportion to what remains. Each click toggles a cup: an empty one is filled
 * from the jar and a full one is poured back. The game completes once the jar is empty and every
 * cup reports IsCorrectVolume. Btn_Initialize resets the cups and refills the jar.
 */
using UnityEngine;

public class FoodDistribution : MinigameBase
{
    [Header("Food Distribution")]
    public SpriteRenderer sprite;

    public float MaxHeight;
    public float MinHeight;

    public int MaxVolume;
    private int currentVolume;

    public ObjFoodCup[] Cups;
    public FoodSizeHandler sizeHandler;

    public enum CupVolume { Four, Three }

    void Init()
    {
        for (int i = 0; i < Cups.Length; i++)
        {
            Cups[i].Init();
        }

        sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, MaxHeight));
        currentVolume = MaxVolume;
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (IsDone)
            return;

        HandleInput();
    }

    protected override void OnClickStart()
    {
        // Clicks are ignored while sizeHandler.count is non-zero.
        if (sizeHandler.count != 0)
            return;

        target = GetClickedObject(Input.mousePosition);
        if (target == null)
            return;

        if (target.name == "Btn_Initialize")
        {
            Init();
            return;
        }

        ObjFoodCup script = target.GetComponent<ObjFoodCup>();
        DistributeFood(script);

        if (CheckingCompleteMinigame())
        {
            CompleteMinigame();
        }
    }

    private void DistributeFood(ObjFoodCup cup)
    {
        PlayGameEFX("CH5_PutGrain");

        int targetVolume = cup.Volume == CupVolume.Four ? 4 : 3; 

        float jarHeight;

        if (cup.IsFull) //컵이 가득 차 있을 때
        {
            currentVolume = currentVolume + cup.currentVolume;
            // With MaxHeight 3 and MaxVolume 10, a jar holding 6 units is drawn 0.3 × 6 = 1.8
            // high. MaxVolume must be non-zero.
            jarHeight = (MaxHeight / MaxVolume) * currentVolume;     //광주 높이 연출                  

            sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, jarHeight));

            cup.EmptyCup();
        }
        else                    //컵이 비어 있을 때
        {
            // When fewer units remain than the cup takes, the cup gets only what is left: with 2
            // left, a four-unit cup receives 2 and the jar reaches 0.
            if (currentVolume < targetVolume)
                targetVolume = currentVolume;                                       

            currentVolume = currentVolume - targetVolume;                       //분배
            jarHeight = (MaxHeight / MaxVolume) * currentVolume;       //광주 높이 연출

            sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, jarHeight));

            cup.FillCup(targetVolume);
        }
    }

    protected override bool CheckingCompleteMinigame()
    {
        if (currentVolume != 0)
            return false;

        for (int i = 0; i < Cups.Length; i++)
        {
            if (!Cups[i].IsCorrectVolume)
                return false;
        }

        return true;
    }
}
