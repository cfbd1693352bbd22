/*
 * Shows a cup whose sprite height follows how many units it holds, out of a capacity of three or
 * four. Init sets the capacity from Volume and shows an empty cup. FillCup and EmptyCup then
 * resize the sprite and flag whether the cup is either empty or exactly full.
 */
using UnityEngine;

public class ObjFoodCup : MonoBehaviour
{
    public FoodDistribution.CupVolume Volume;
    private int MaxVolume = 0;
    public int currentVolume = 0;
    public float MaxHeight = 0;
    public float MinHeight = 0;
    public SpriteRenderer sprite;
    public bool IsFull = false;
    public bool IsCorrectVolume = false;

    public FoodSizeHandler sizeHandler;

    public void Init()
    {
        switch (Volume)
        {
            case FoodDistribution.CupVolume.Four:
                MaxVolume = 4;
                break;
            case FoodDistribution.CupVolume.Three:
                MaxVolume = 3;
                break;
            default:
                break;
        }

        IsFull = false;
        sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, MinHeight));
        IsCorrectVolume = true;
    }

    public void FillCup(int volume)
    {
        if (volume > MaxVolume)
        {
            Debug.LogError("볼륨을 잘못입력하셨습니다.");
            return;
        }

        IsFull = true;
        // Height scales linearly with units. With MaxHeight 2, MaxVolume 4 and volume 3, the
        // height is 1.5; the cup is not full, so IsCorrectVolume becomes false.
        float height = MaxHeight / MaxVolume * volume;
        sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, height));
        currentVolume = volume;

        if(currentVolume == MaxVolume || currentVolume == 0)
        {
            IsCorrectVolume = true;
        }
        else
        {
            IsCorrectVolume = false;
        }
    }

    public void EmptyCup()
    {
        IsFull = false;
        sizeHandler.ActionSpriteResize(sprite, new Vector2(sprite.size.x, MinHeight));
        currentVolume = 0;

        // currentVolume was just set to 0, so this always takes the true branch.
        if (currentVolume == MaxVolume || currentVolume == 0)
        {
            IsCorrectVolume = true;
        }
        else
        {
            IsCorrectVolume = false;
        }
    }
}
