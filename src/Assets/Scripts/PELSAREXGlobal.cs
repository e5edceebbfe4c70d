/*
 * Fetches a JSON config from url_ads at startup, copies the ad-network IDs and a timer value into
 * GlobalVariable, and builds a list of cross-promotion entries. One persistent instance rotates
 * those entries through a single UI icon. Each entry's image is downloaded once and cached on its
 * MyAd. While runmyad is set, Update switches to a different random entry every 10 seconds. The
 * show and hide calls only act after the first image has loaded, and stopad keeps a refresh that
 * finishes after a hide from sliding the icon back in.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PELSAREXGlobal : MonoBehaviour
{
  public GameObject iconlogoqagame;
  public string url_ads;
  private int idad;
  private int curtmyad;
  private float timerad;
  private List<MyAd> myads = new List<MyAd>();
  private bool readymyad;
  private bool runmyad;
  private bool stopad;
  /// <summary>
  /// Set by whichever object runs Start first; any later duplicate destroys itself.
  /// </summary>
  private static PELSAREXGlobal instance;

  public static PELSAREXGlobal Instance
  {
    get
    {
      if (instance == null)
      {
        // Used when Instance is read before any Start has run, so the getter can return the
        // scene's object early.
        instance = FindObjectOfType<PELSAREXGlobal>();
      }
      return instance;
    }
  }

  private void Start()
  {
    if (instance && instance != this)
    {
      Destroy(gameObject);
    }
    else
    {
      instance = this;
      curtmyad = 0;
      // Negative until a show or refresh stamps the real time, so Update's 10-second check is
      // never measured from zero.
      timerad = -1;
      readymyad = false;
      runmyad = false;
      stopad = false;
      DontDestroyOnLoad(gameObject);

      StartCoroutine(initializedads(url_ads));
    }
  }

  IEnumerator initializedads(string urlwrapper)
  {
    var www = new WWW(urlwrapper);
    yield return www;

    // On a network error nothing is parsed, readymyad stays false and the show and hide calls do
    // nothing.
    if (string.IsNullOrEmpty(www.error))
    {
      myads.Clear();
      readymyad = false;

      var N = SimpleJSON.JSON.Parse(www.text);
      // A non-numeric value throws here, which ends the coroutine before any ad IDs are stored.
      idad = int.Parse(N["idad"].Value);
      GlobalVariable.customtimer = long.Parse(N["timer"].Value);
      for (int i = 0; i < N["jdiad"].Count; i++)
      {
        myads.Add(new MyAd(
            N["jdiad"][i]["linkimage"].Value,
            N["jdiad"][i]["linkdownload"].Value,
            N["jdiad"][i]["namegame"].Value,
            N["jdiad"][i]["promotext"].Value
        ));
      }

      GlobalVariable.admobbanner = N["admob"]["banner"].Value;
      GlobalVariable.quizadinter = N["admob"]["interads"].Value;
      GlobalVariable.admobintermediation = N["admob"]["intermediation"].Value;
      GlobalVariable.admobrewardedmediation = N["admob"]["rewardedmediation"].Value;
      // Only the exact lowercase string "true" turns mediation on.
      GlobalVariable.admobmediation = N["admob"]["mediation"].Value.Equals("true");
      GlobalVariable.unityadsreward = N["unityads"]["rewardvideo"].Value;

      if (myads.Count > 0)
      {
        curtmyad = 0;
        // curtmyad is still 0, so with three entries the first pick is always index 1 or 2.
        callsetupmyad();
      }
    }
  }

  public void calldownlinkgamemyad()
  {
    // Opens the entry currently on the icon, then hides the icon, restarts the clock and rotates
    // to another entry.
    Application.OpenURL(myads[curtmyad].linkdownload);
    FirebaseAnalytics.LogEvent("click down game " + myads[curtmyad].gamename);

    runmyad = false;
    iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
    timerad = Time.unscaledTime;
    callrefreshmyad();
  }

  public void callhidemyad()
  {
    if (readymyad)
    {
      runmyad = false;
      stopad = true;

      StopCoroutine("RefreshTextureLogoMyAd");

      iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
      // Loads a new entry's image while the icon is hidden, so the next show has a fresh logo
      // ready.
      callsetupmyad();
    }
  }

  public void callshowmyad()
  {
    if (readymyad)
    {
      runmyad = true;
      stopad = false;

      timerad = Time.unscaledTime;
      iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
    }
  }

  public void callsetupmyad()
  {
    if (myads.Count > 0)
    {
      int rand = UnityEngine.Random.Range(0, myads.Count);
      // Rerolls until the index differs from the current one. With a single entry the loop is
      // skipped and the same entry is reused.
      while (curtmyad == rand && myads.Count > 1)
      {
        rand = UnityEngine.Random.Range(0, myads.Count);
      }
      curtmyad = rand;
      StartCoroutine(GetTextureLogoMyAd(myads[curtmyad].linkimage, iconlogoqagame.GetComponent<UI2DSprite>()));
    }
  }

  public void callrefreshmyad()
  {
    if (myads.Count > 0)
    {
      int rand = UnityEngine.Random.Range(0, myads.Count);
      while (curtmyad == rand && myads.Count > 1)
      {
        rand = UnityEngine.Random.Range(0, myads.Count);
      }
      curtmyad = rand;
      // A cached sprite is swapped in after a short delay. Otherwise the image is downloaded
      // first.
      if (myads[curtmyad].imagelogo != null)
      {
        StartCoroutine(RefreshMyAd());
      }
      else
      {
        StartCoroutine(RefreshTextureLogoMyAd(myads[curtmyad].linkimage, iconlogoqagame.GetComponent<UI2DSprite>()));
      }
    }
  }

  IEnumerator RefreshMyAd()
  {
    yield return new WaitForSeconds(1.5f);
    runmyad = true;
    timerad = Time.unscaledTime;
    iconlogoqagame.GetComponent<UI2DSprite>().sprite2D = myads[curtmyad].imagelogo;             //logoqagame 2d sprite
    iconlogoqagame.GetComponent<UIButton>().normalSprite2D = myads[curtmyad].imagelogo;        //logoqagame button sprite normal
    iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = myads[curtmyad].gamename;
    iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = myads[curtmyad].promotext;
    // If a hide came during the delay, the icon stays hidden and rotation stays stopped.
    if (!stopad)
    {
      iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
    }
    else
    {
      runmyad = false;
    }
  }

  IEnumerator GetTextureLogoMyAd(string url, UI2DSprite spritemyad)
  {
    // The entry is captured before the download, so the sprite is cached on the entry that asked
    // for it even if curtmyad changes meanwhile.
    MyAd myad = myads[curtmyad];
    var www = new WWW(url);
    yield return www;

    Texture2D texturelogo = new Texture2D(230, 70, TextureFormat.RGB24, false);
    www.LoadImageIntoTexture(texturelogo);
    // Only a download without an error updates the icon or caches a sprite.
    if (texturelogo != null && (string.IsNullOrEmpty(www.error)))
    {
      // The sprite takes the rect of the sprite currently shown, so the new image is cut to that
      // area.
      Sprite spritelogo = Sprite.Create(
          texturelogo,
          spritemyad.sprite2D.rect,
          new Vector2(0.5f, 0.5f)
      );
      myad.imagelogo = spritelogo;
      spritemyad.sprite2D = spritelogo;
      iconlogoqagame.GetComponent<UIButton>().normalSprite2D = spritelogo;
      iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = myads[curtmyad].gamename;
      iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = myads[curtmyad].promotext;
      // This is the only place readymyad becomes true, so the first successful download is what
      // enables show and hide.
      readymyad = true;
    }
  }
  IEnumerator RefreshTextureLogoMyAd(string url, UI2DSprite spritemyad)
  {
    MyAd myad = myads[curtmyad];
    var www = new WWW(url);
    yield return www;

    Texture2D texturelogo = new Texture2D(230, 70, TextureFormat.RGB24, false);
    www.LoadImageIntoTexture(texturelogo);
    if (texturelogo != null && (string.IsNullOrEmpty(www.error)))
    {
      // Restarts the 10-second rotation clock from the moment the new image appears.
      runmyad = true;
      timerad = Time.unscaledTime;
      Sprite spritelogo = Sprite.Create(
        texturelogo,
        spritemyad.sprite2D.rect,
        new Vector2(0.5f, 0.5f)
      );
      myad.imagelogo = spritelogo;

      spritemyad.sprite2D = spritelogo;
      iconlogoqagame.GetComponent<UIButton>().normalSprite2D = spritelogo;
      iconlogoqagame.transform.GetChild(0).GetComponent<UILabel>().text = myads[curtmyad].gamename;
      iconlogoqagame.transform.GetChild(1).GetComponent<UILabel>().text = myads[curtmyad].promotext;
      if (!stopad)
      {
        iconlogoqagame.GetComponent<Animator>().Play("iconlogogamebottomcenter");
      }
      else
      {
        runmyad = false;
      }
    }
  }

  private void Update()
  {
    if (runmyad)
    {
      // Uses unscaled time, so rotation continues when timeScale is 0. For example, an entry shown
      // at 5.0 s is replaced on the first frame after 15.0 s.
      if (Time.unscaledTime - timerad > 10)
      {
        runmyad = false;
        iconlogoqagame.GetComponent<Animator>().Play("iconlogoqagameide");
        timerad = Time.unscaledTime;
        callrefreshmyad();
      }
    }
  }
}

/// <summary>
/// One promotion entry from the config. imagelogo stays null until its image has been downloaded,
/// which is how callrefreshmyad decides between using the cache and downloading.
/// </summary>
public class MyAd
{
  public string linkimage;
  public string linkdownload;
  public string gamename;
  public string promotext;
  public Sprite imagelogo;
  public MyAd(string linki, string linkd, string gn, string pt)
  {
    linkimage = linki;
    linkdownload = linkd;
    gamename = gn;
    promotext = pt;
  }
}
