/*
 * Runs a block-ordering puzzle. Each new block clicked adds its letter to SelectedBlocks in click
 * order. Once as many letters as answers are picked, the sequence is compared with answers, and
 * the minigame either completes or resets after half a second.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BookBlock : MinigameBase
{
    [Header("BookBlock")]
    public ObjBookBlock[] Blocks;
    public enum Alphabet { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O };

    public char[] answers;

    public List<char> SelectedBlocks = new List<char>();

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (IsDone)
            return;

        HandleInput();
    }

    protected override void OnClickStart()
    {
        target = GetClickedObject(Input.mousePosition);

        if (target == null)
            return;

        // A hit named CH1_ResetBtn clears every block and all picks instead of selecting anything.
        if(target.name == "CH1_ResetBtn")
        {
            target = null;
            OnClickInit();
            return;
        }

        // The raycast hits a child of a block, so its parent, which carries ObjBookBlock, becomes
        // the target that OnClickEnd reads.
        target = target.transform.parent.gameObject;
        PlayGameEFX("CH2_BlockOn");
        mouseState = true;
    }

    protected override void OnClickEnd()
    {
        ObjBookBlock block = target.GetComponent<ObjBookBlock>();

        // A block that is already picked adds nothing, so each block counts at most once per
        // attempt.
        if(block.IsSelected)
        {
            PlayGameEFX("CH4_BlockOn");
            target = null;
            mouseState = false;
            return;
        }

        SelectedBlocks.Add(block.GetAlphabet());

        block.SetBlock(true);

        // The check waits for exactly answers.Length letters; with three answers, the third new
        // block triggers it.
        if(SelectedBlocks.Count == answers.Length)
        {
            if (CheckingCompleteMinigame())
            {
                CompleteMinigame();
            }
            else
            {
                // Invoke calls OnClickInit by its name after 0.5 s, so renaming that method stops
                // the reset.
                Invoke("OnClickInit",0.5f);
            }
        }

        mouseState = false;
    }

    protected override bool CheckingCompleteMinigame()
    {
        // Order matters: with answers {A,B}, picks B then A fail.
        return SelectedBlocks.ToArray().SequenceEqual(answers);
    }

    void Init()
    {
        for (int i = 0; i < Blocks.Length; i++)
        {
            Blocks[i].SetBlock(false);
        }
        SelectedBlocks.Clear();
    }

    private void OnClickInit()
    {
        Init();
    }
}
