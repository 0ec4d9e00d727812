/*
 * Holds one string constant used as the login achievement identifier.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string achievement_login = "ACHIEVEMENT_LOGIN_ID";
}
