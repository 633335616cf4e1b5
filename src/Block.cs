/*
 * A grid tile that stores its solved index and current cell, sizes and colors its sprites, tweens
 * to new positions and fires animator triggers. Chach sets moveFlag and raises the sprite depth;
 * Move tweens the object and has MoveEnd run when the tween finishes, which clears the flag,
 * resets the depth and plays the effect if the tile now sits in its solved cell.
 */
using UnityEngine;
using NGUICustom;


public class Block : MonoBehaviour
{
    public int blockNum = 1;
    public Animator animator;
    public GameManager manager;
    public UISpriteCustom lockobj;
    public UISpriteCustom sprite;
    public UISpriteCustom effectsprite;

    public int blockX;
    public int blockY;

    public bool dontMove;
    public bool moveFlag;
    private bool open;
    private bool close;
    private bool hidden;
    private bool close2;

    public void Init(int blockNum, int blockX, int blockY, float sizeX, float sizeY, Color color)
    {
        this.blockNum = blockNum;
        this.blockX = blockX;
        this.blockY = blockY;

        // The float sizes are truncated to whole pixels.
        sprite.SetDimensions((int)sizeX, (int)sizeY);
        effectsprite.SetDimensions((int)sizeX, (int)sizeY);
        sprite.color = color;
    }

    public void Chach()
    {
        moveFlag = true;
        sprite.depth = 2;
    }

    public void Relese()
    {
        sprite.depth = 0;
    }

    public void MoveBlockDepth()
    {
        sprite.depth = -1;
    }

    public void Move(Vector3 pos)
    {
        // The root jumps to where the sprite is drawn and the sprite's offset is zeroed, so the
        // tween starts from the tile's visible spot.
        transform.position = sprite.transform.position;
        sprite.transform.localPosition = Vector3.zero;
        // Because islocal is set, pos is relative to the parent; after 0.2 s iTween calls MoveEnd
        // on this object.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "islocal", true, "time", 0.2f,
            "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "MoveEnd"));
    }

    public void ShuffleMove(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public void MoveEnd()
    {
        moveFlag = false;
        sprite.depth = 0;

        if (AnswerCheck())
        {
            SetEffect();
        }
    }

    public bool AnswerCheck()
    {
        // Row-major index: with stageX 4, blockX 1 and blockY 2 give 9, so a tile with blockNum 9
        // is in place. The result stays false while moveFlag is set.
        return !moveFlag && blockX + blockY * manager.stageX == blockNum;
    }
    public void ChangeColor(Color color)
    {
        sprite.color = color;
    }

    public void DontMove()
    {

    }
    public void SetOpen()
    {
        // Each of these flags is only ever set, so each trigger fires at most once per Block.
        if (!open)
        {
            open = true;
            this.gameObject.SetActive(true);
            animator.SetTrigger("Open");
        }
    }
    public void SetClose()
    {
        if (!close)
        {
            close = true;
            animator.SetTrigger("Close");
        }
    }
    public void SetHiddenLock()
    {
        if (!hidden)
        {
            hidden = true;
            animator.SetTrigger("HiddenLock");
        }
    }
    public void SetEffect()
    {
        if (MainManager.set_Effect)
        {
            animator.SetTrigger("Effect");
        }
    }

    public void Shuffle()
    {
        animator.SetTrigger("Shuffle");
    }
    public void SetClose2()
    {
        if (!close2)
        {
            close2 = true;
            animator.SetTrigger("Close2");
        }
    }
}
