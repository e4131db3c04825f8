/*
 * Shows a reward's picture with one of three widgets: textures for cars and pets, a sprite for
 * other items. Each public Init_ method hides all three widgets before showing the one it needs,
 * so callers may use those directly or go through Init(DReward), which picks one from the reward
 * type.
 */
using UnityEngine;

public class ItemImage : MonoBehaviour
{
    [SerializeField]
    private UITexture cubieImg;

    [SerializeField]
    private UITexture petImg;

    [SerializeField]
    private UISprite itemImg;

    public void Init_Cubie(int _mid)
    {
        this.Reset();
        this.SetCubieImage(_mid);
    }

    public void Init_Pet(int _mid)
    {
        this.Reset();
        this.SetPetImage(_mid);
    }

    public void Init_Item(string _spriteName)
    {
        this.Reset();
        this.SetItemImage(_spriteName);
    }

    /// <summary>
    /// No Reset call here because each branch goes through an Init_ method that does its own.
    /// </summary>
    public void Init(DReward _reward)
    {
        switch (_reward.type)
        {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                this.Init_Cubie(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.Init_Pet(_reward.param);
                break;
            default:
                this.Init_Item(_reward.icon);
                break;
        }
    }

    private void SetCubieImage(int _mid)
    {
        NGUITools.SetActive(this.cubieImg.gameObject, true);
        // The texture name comes from PrefabUtil for the given id and is handed to ResourceUtil
        // together with the "image/car" argument; the pet method does the same with its own pair.
        ResourceUtil.SetTexture(this.cubieImg, PrefabUtil.GetCarImg(_mid), "image/car");
    }

    private void SetPetImage(int _mid)
    {
        NGUITools.SetActive(this.petImg.gameObject, true);
        ResourceUtil.SetTexture(this.petImg, PrefabUtil.GetPetImg(_mid), "image/pet");
    }

    private void SetItemImage(string _spriteName)
    {
        NGUITools.SetActive(this.itemImg.gameObject, true);
        // Only the sprite name changes, so the sprite must come from the atlas this UISprite
        // already uses.
        this.itemImg.spriteName = _spriteName;
    }

    private void Reset()
    {
        NGUITools.SetActive(this.cubieImg.gameObject, false);
        NGUITools.SetActive(this.petImg.gameObject, false);
        NGUITools.SetActive(this.itemImg.gameObject, false);
    }
}
