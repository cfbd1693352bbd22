/*
 * Extension methods on a UI Text that pass typing, skip checks and skipping to a TypeTextComponent
 * on the same GameObject, adding one when none is present.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TypeTextComponentUtility {
    public static void TypeText(this Text label, string text, float speed = 0.01f, TypeTextComponent.OnComplete onComplete = null) {
        TypeTextComponent typer = label.GetComponent<TypeTextComponent>();
        if (typer == null) {
            typer = label.gameObject.AddComponent<TypeTextComponent>();
        }
        typer.SetText(text, speed);
        typer.SetOnComplete(onComplete);
    }

    public static bool IsSkippable(this Text label) {
        // Querying a label that has never typed adds a fresh component and returns that
        // component's answer.
        TypeTextComponent typer = label.GetComponent<TypeTextComponent>();
        if (typer == null) {
            typer = label.gameObject.AddComponent<TypeTextComponent>();
        }

        return typer.IsSkippable();
    }


    public static void SkipTypeText(this Text label) {
        TypeTextComponent typer = label.GetComponent<TypeTextComponent>();
        if (typer == null) {
            typer = label.gameObject.AddComponent<TypeTextComponent>();
        }
        typer.SkipTypeText();
    }
}
