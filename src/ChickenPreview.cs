/*
 * Keeps one chicken and pushes its data into whichever display parts have been bound: a name text
 * clip, a level text clip, a skills submenu and a 3D viewer built on a placeholder clip. Each
 * SetClip method stores its binding and refreshes just that part. SetChicken swaps the chicken and
 * refreshes every bound part through RefreshPreview. Release destroys the viewer's GameObject and
 * drops the viewer and submenu references.
 */
using UnityEngine;
using BulkyPix.Unity;

public class ChickenPreview
{
    Chicken m_chickenToShow = null;

    UMovieClip m_clipSkills = null;
    SousMenuCompetence m_menuSkills = null;

    UMovieClip m_clipName = null;
    string m_clipNameTag = null;

    UMovieClip m_clipLevel = null;
    string m_clipLevelTag = null;

    ChickenViewer m_ChickenViewer = null;

    /// <summary>
    /// No clip is bound yet, so the SetChicken call here only stores the chicken and runs refreshes
    /// that have nothing bound to update.
    /// </summary>
    public ChickenPreview(Chicken chickenToShow = null)
    {
        SetChicken(chickenToShow);
    }

    public ChickenViewer chickenViewer
    {
        get { return m_ChickenViewer; }
    }

    public void Release()
    {
        if (m_ChickenViewer != null)
        {
            m_ChickenViewer.Release();
            // The viewer is a component on its own GameObject created in SetClipChickenViewer, so
            // destroying that object removes it from the scene.
            Object.Destroy(m_ChickenViewer.gameObject);
        }
		m_ChickenViewer = null;
        m_menuSkills = null;
		m_menuSkills = null;
    }

    public void SetChicken(Chicken toShow)
    {
        m_chickenToShow = toShow;
        RefreshPreview();
    }

    public void SetClipSkills(UMovieClip clipSkills)
    {
        m_clipSkills = clipSkills;
        // The submenu is built once; later calls rebind the existing one to the new root clip and
        // the current chicken instead of creating another.
        if (m_menuSkills == null)
        {
            m_menuSkills = new SousMenuCompetence(clipSkills, m_chickenToShow, true);
        }
        else
        {
            m_menuSkills.SetClipRoot(m_clipSkills);
            m_menuSkills.SetChicken(m_chickenToShow);
        }
    }

    public void RefreshPreview()
    {
        RefreshName();
        RefreshLevel();

        if (m_menuSkills != null)
        {
            m_menuSkills.SetChicken(m_chickenToShow);
            m_menuSkills.Refresh();
        }

        if (m_ChickenViewer != null)
        {
            // Passing the viewer's own IsHeadOnly keeps the head-only or full-body mode chosen
            // when the viewer was created.
            m_ChickenViewer.SetChicken(m_chickenToShow, m_ChickenViewer.IsHeadOnly, true);
        }
    }

    public void SetClipName(UMovieClip clipName, string tag)
    {
        m_clipName = clipName;
        m_clipNameTag = tag;

        RefreshName();
    }

    public void RefreshName()
    {
        // A null chicken shows an empty name, which is how a cleared preview blanks its text.
        string name = string.Empty;
        if (m_chickenToShow != null)
        {
            name = m_chickenToShow.m_name;
        }

        Utils.SetClipText(m_clipName, m_clipNameTag, name);

        // The skills submenu has its own name display, so it is refreshed together with the main
        // name clip.
        if (m_menuSkills != null)
        {
            m_menuSkills.RefreshName();
        }
    }

    public void SetClipLevel(UMovieClip clipLevel, string tag)
    {
        m_clipLevel = clipLevel;
        m_clipLevelTag = tag;

        RefreshLevel();
    }

    public void RefreshLevel()
    {
        Utils.SetClipText(m_clipLevel, m_clipLevelTag, Chicken.GetLevelTxt(m_chickenToShow));
    }

    public void SetClipChickenViewer(UMovieClip clip, string tag, bool headOnly = false)
    {
        // Any earlier viewer is released and destroyed first, so a preview holds at most one
        // viewer.
        if (m_ChickenViewer != null)
        {
            m_ChickenViewer.Release();
            Object.Destroy(m_ChickenViewer.gameObject);
            m_ChickenViewer = null;
        }

        // The tagged child only marks where the viewer goes: it is hidden and its world position
        // is reused. If the tag is not found, no viewer is created and chickenViewer stays null.
        UMovieClipBase clipTransform = clip.FindByTag(tag);
        if (clipTransform != null)
        {
            clipTransform.Visible = false;

            Transform parent = clip.transform;
            
            GameObject obj = new GameObject();
            m_ChickenViewer = obj.AddComponent<ChickenViewer>();
            // The viewer is parented to the whole clip rather than the placeholder and takes the
            // clip's layer.
            m_ChickenViewer.SetParameters(
                        m_chickenToShow, // Chicken
                        parent, // parent
                        clipTransform.transform.position, // pos
                        clip.gameObject.layer, // layer
                        headOnly, // isHeadOnly
                        true, // miniHead
                        -10f // offsetZ
                        );            
        }
    }

    public void ShowGain(ChickenStat _gain, int _gainValue)
    {
        // Gains are shown only after a skills clip has been bound through SetClipSkills.
        if (m_menuSkills != null)
        {
            m_menuSkills.ShowGain(_gain, _gainValue);
        }
    }
}
