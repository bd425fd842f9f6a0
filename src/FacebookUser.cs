/*
 * Holds a Facebook user's id, first name, score and position, filled from JSON that may use Graph
 * keys (id, first_name) or fb_-prefixed keys. It round-trips id and first name through a base64
 * JSON string and builds the Graph picture URL for the id. Subclasses override UpdateData to read
 * more fields.
 */
using SimpleJSON;
using UnityEngine;


public class FacebookUser {

    public FacebookUser() {
        this.facebookId     = string.Empty;
        this.firstName      = string.Empty;
    }

    /// <summary>
    /// The default constructor sets empty strings first, so fields the JSON lacks are not left null
    /// before UpdateData runs.
    /// </summary>
    public FacebookUser(JSONNode node): this() {
        this.UpdateData(node);
    }

    public string facebookId {
        get;
        set;
    }
    
    public string firstName {
        get;
        set;
    }

    public int score {
        get;
        set;
    }

    public int position {
        get;
        set;
    }

    /// <summary>
    /// Writes fb_id and fb_first_name, the keys UpdateData reads back in setUserFromBase64Format.
    /// </summary>
    public string getUserAsBase64Format() {

        JSONClass json                  = new JSONClass();
        json["fb_id"]                   = facebookId;
        json["fb_first_name"]           = firstName;

        string base64String             = json.SaveToBase64();

        return base64String;
    }

    public void setUserFromBase64Format(string base64String) {
        if (!string.IsNullOrEmpty(base64String)) {
            JSONNode json               = JSONNode.LoadFromBase64(base64String);
            this.UpdateData(json);
        }
    }

    /// <summary>
    /// With firstName "Alexander" and maxLength 6 the result is "Ale...", six characters in all.
    /// </summary>
    public string getShortName(int maxLength) {
        if (firstName.Length > maxLength)    return firstName.Substring(0, (maxLength - 3)) + "...";
        else                                return firstName;
    }

    /// <summary>
    /// For size 100 the URL asks for a picture 100 by 100 pixels.
    /// </summary>
    public string getPictureUrl(int size = 100) {
        return "https://graph.facebook.com/" + facebookId + "/picture?width=" + size + "&height=" + size;
    }

    /// <summary>
    /// Prefers fb_id and fb_first_name ... rather, fb_id over id and first_name over fb_first_name,
    /// using the second key only when the first is empty.
    /// </summary>
    protected virtual void UpdateData(JSONNode node) {
        facebookId          = node["fb_id"].Value;

        if (string.IsNullOrEmpty(facebookId)) {
            facebookId      = node["id"].Value;
        }

        firstName           = node["first_name"].Value;
        if (string.IsNullOrEmpty(firstName)) {
            firstName       = node["fb_first_name"].Value;
        }
    }

    public override string ToString() {
        return string.Format("facebookId={0}, firstName={1}, score={2}, position={3}", facebookId, firstName, score, position);
    }
}
