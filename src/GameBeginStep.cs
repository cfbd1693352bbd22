/*
 * Lists the start-up logo steps in order, with End as the final value.
 */
using UnityEngine;

public enum GameBeginStep
{
    CompanyLogo, CollaboLogo, End
}
