/*
 * Simulates matchmaking locally. The static entry creates a persistent GameObject carrying this
 * component. The component logs the request, hands back a cancel action through the ref parameter,
 * and after three seconds reports a paired opponent with a computed bet. Both cancelling and
 * pairing destroy the object. Destroying it stops its pending coroutine, so a cancel before the
 * three seconds means the pairing callback never fires.
 */
using OnePF;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FOnFindCompetitorSimulation : MonoBehaviour
{

    private void Start()
    {
    }

    /// <summary>
    /// The ref parameter is overwritten with the cancel action, so the caller's own variable holds
    /// it once this returns.
    /// </summary>
    public void _findCompetitor(FOnFindCompetitor.FindCompetitorInformation info, System.Action<FOnFindCompetitor.PairedInformation> actPaired, System.Action actCancel, ref System.Action actCancle_customize)
    {
        string playerName = FOnUsername.getUsername();
        int receiverCoin = GamePref.getCoin();


        print("Push to server: Player name:" + playerName + " - Total coin: " + receiverCoin + " - Gameplay mode: " + info.playMode + " - Bet type: " + info.betType);


        // Huy tim doi thu
        actCancle_customize = () => {
            Debug.Log("User cancel Find");
            stopAllConnection();
        };

        // Gia lap tim thay doi thu
        int betcoinOppen = 6572;
        // receiverCoin was read once at call time, so coins changed during the three-second wait
        // do not affect the bet.
        delay(() =>
        {
            actPaired(new FOnFindCompetitor.PairedInformation()
            {
                competitorName = "Donaln Trump",
                betCoin = getBetcoin(info.betType, receiverCoin, betcoinOppen)
            });
            stopAllConnection();

        }, 3);
    }

    private void stopAllConnection()
    {
        Destroy(gameObject);
    }

    private int getBetcoin(FOnFindCompetitor.FindCompetitorInformation.BetType mode, int receiverCoin, int opponentCoin)
    {
        // The bet is the smaller of both players' coins, capped at 1000 for Single bets. For
        // example, 3000 coins against 6572 gives 3000, which becomes 1000 if the mode is Single.
        int betCoin = Mathf.Min(receiverCoin, opponentCoin);
        if (mode == FOnFindCompetitor.FindCompetitorInformation.BetType.Single)
            betCoin = Mathf.Min(betCoin, 1000);
        return betCoin;
    }



    private void delay(System.Action act, float time)
    {
        StartCoroutine(delayCoroutine(act, time));
    }

    IEnumerator delayCoroutine(System.Action onfinish, float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        onfinish();
    }


    public static void findCompetitor(FOnFindCompetitor.FindCompetitorInformation info, System.Action<FOnFindCompetitor.PairedInformation> actPaired, System.Action actCancel, ref System.Action actCancle_customize)
    {
        var gameObject = new GameObject("Tim nguoi choi");
        var fOnFindCompetitorSimulation = gameObject.AddComponent<FOnFindCompetitorSimulation>();
        // Keeps the simulator alive across scene loads so the pending timer can still fire.
        DontDestroyOnLoad(fOnFindCompetitorSimulation.gameObject);
        fOnFindCompetitorSimulation._findCompetitor(info, actPaired, actCancel, ref actCancle_customize);

    }
}
