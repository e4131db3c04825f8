/*
 * Holds two serializable records. A pet card is keyed by pid, and the pet table can fill in its
 * other fields. A notice takes its id from its link and image URLs and checks whether its image is
 * already in the local cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

#region Card

[Serializable]
public class DPet
{
    public int pid;
    public int mid;
    public int grade;

    public int group;
    public int order;

    public bool isReward;

    public string name;
    public string descLong;
    public string descShort;
    public string descGet;

    public DPet(string _json, bool _inject)
    {
        var json = Json.Deserialize(_json.Trim()) as Dictionary<string, object>;
        // A JSON string without "pid" gives pid 0 rather than failing.
        this.Init(json.Has("pid") ? int.Parse(json["pid"].ToString()) : 0, _inject);
    }
    public DPet(Dictionary<string, object> _json, bool _inject)
    {
        this.Init(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, _inject);
    }
    public DPet(int _pid, bool _inject)
    {
        this.Init(_pid, _inject);
    }

    /// <summary>
    /// Only pid is set here. The other fields keep their defaults unless _inject is true, in which
    /// case TablePet fills them in.
    /// </summary>
    private void Init(int _pid, bool _inject)
    {
        this.pid = _pid;

        if (_inject)
        {
            Singleton<TablePet>.instance.InjectInfo(this);
        }
    }

    public DPet Clone()
    {
        // Passing false skips a second table lookup. Every field is copied from this instance
        // instead.
        return new DPet(this.pid, false)
        {
            mid = this.mid,
            grade = this.grade,
            group = this.group,
            order = this.order,
            isReward = this.isReward,
            name = this.name,
            descLong = this.descLong,
            descShort = this.descShort,
            descGet = this.descGet
        };
    }

    public override string ToString()
    {
        return string.Format("[DPet] pid:{0}, mid:{1}, grade:{2}", this.pid, this.mid, this.grade);
    }
}
#endregion

#region Notice

[Serializable]
public class DNotice
{
    public string id;
    public TYPE_NOTICE type;
    public bool hasLink;
    public string linkUrl;
    public bool hasImg;
    public string imgUrl;
    public bool isDownloaded;
    public string downloadPath;

    public DNotice(TYPE_NOTICE _type, string _url, string _img)
    {
        // The same link and image pair always gives the same id.
        this.id = ConvertUtil.MD5(_url + _img);
        this.type = _type;

        this.linkUrl = _url;
        this.hasLink = string.IsNullOrEmpty(this.linkUrl) ? false : true;

        this.imgUrl = _img;
        this.hasImg = string.IsNullOrEmpty(this.imgUrl) ? false : true;

        // With no image, downloadPath stays null and isDownloaded stays false.
        if (this.hasImg)
        {
            this.downloadPath = RequestUtil.GetCacheFilepath(this.imgUrl, Constants.NOTICE_PATH);
            this.isDownloaded = System.IO.File.Exists(this.downloadPath);
        }
    }
}

#endregion
