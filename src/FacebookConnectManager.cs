/*
 * Supplies the fixed name "Facebook" as an IAccounManager; its connect, progress-load and unlink
 * methods have empty bodies.
 */
using UnityEngine;

public class FacebookConnectManager : MonoBehaviour, IAccounManager
{
    public string Name
    {
        get
        {
            return "Facebook";
        }
    }

    public void LoadProgressFromAccount()
    {
    }

    public void StartConnect()
    {
    }

    public void Unlink()
    {
    }
}
