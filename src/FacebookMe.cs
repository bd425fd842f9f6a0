/*
 * Extends FacebookUser with the fields of the profile query: full name, last name, email, birthday
 * and gender. The base constructor calls the overridden UpdateData, which fills the base fields
 * first, then falls back to fb_-prefixed keys, capitalises gender and turns a three-part birthday
 * into a date and an age.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SimpleJSON;
using UnityEngine;

public class FacebookMe : FacebookUser
{
    /// <summary>
    /// Raw "name" value from the JSON; Name returns it when it is not empty.
    /// </summary>
    string name;

    public string LastName
    {
        get;
        set;
    }

    public string Birthday
    {
        get;
        set;
    }

    public DateTime BirthdayDateTime
    {
        get;
        set;
    }

    public int Age
    {
        get;
        set;
    }

    public string Email
    {
        get;
        set;
    }

    public string Name
    {
        get
        {
            if (!string.IsNullOrEmpty(this.name))
            {
                return this.name;
            }
            return this.firstName + string.Empty + this.LastName;
        }
    }

    public string Gender
    {
        get;
        set;
    }

    public FacebookMe(JSONNode node)
        : base(node)
    {
    }

    /// <summary>
    /// Also runs through the base constructor, before any body of this class's constructor.
    /// </summary>
    protected override void UpdateData(JSONNode node)
    {
        base.UpdateData(node);

        Birthday = node["birthday"].Value;
        Email = node["email"].Value;

        string gender = node["gender"].Value;

        if (!string.IsNullOrEmpty(gender))
        {
            // Capitalises only the first letter, so "female" becomes "Female"; an empty value
            // leaves Gender untouched.
            char initial = gender.First();

            Gender = initial.ToString().ToUpper() + gender.Substring(1);
        }

        name = node["name"].Value;

        if (string.IsNullOrEmpty(firstName))
        {
            firstName = node["first_name"].Value;

            if (string.IsNullOrEmpty(firstName))
            {
                firstName = node["fb_first_name"].Value;
            }
        }

        LastName = node["last_name"].Value;

        if (string.IsNullOrEmpty(LastName))
        {
            LastName = node["fb_last_name"].Value;
        }




        // Each slash-separated part is parsed as an integer, so a non-numeric part throws; a value
        // with fewer than three parts leaves BirthdayDateTime and Age unset.
        if (!string.IsNullOrEmpty(Birthday))
        {
            List<int> bdayComponent = new List<int>();

            foreach (string component in Birthday.Split('/'))
            {
                bdayComponent.Add(int.Parse(component.Trim()));
            }

            //m,d,y
            if (bdayComponent.Count == 3)
            {
                BirthdayDateTime = new DateTime(bdayComponent[2], bdayComponent[0], bdayComponent[1]);

                DateTime now = DateTime.Today;

                // Starts from the difference in years and subtracts one below if this year's
                // birthday is still ahead.
                Age = now.Year - BirthdayDateTime.Year;

                // Day and month are kept in PlayerPrefs under bdayDay and bdayMonth.
                PlayerPrefs.SetInt("bdayDay", BirthdayDateTime.Day);
                PlayerPrefs.SetInt("bdayMonth", BirthdayDateTime.Month);

                // If the birthday falls after today minus Age years, the birthday has not come yet
                // this year, so the age drops by one.
                if (BirthdayDateTime > now.AddYears(-Age))
                {
                    Age--;
                }
            }
        }
    }

    /// <summary>
    /// True when a Facebook id was found in the JSON; the handler sends the profile to analytics
    /// only then.
    /// </summary>
    public bool WasAccomplished()
    {
        if (string.IsNullOrEmpty(facebookId))
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        return string.Format("FacebookId={0}, FirstName={1}, LastName={2}, Birthday={3}, Email={4}, Gender={5}, Age={6}", facebookId, firstName, LastName, Birthday, Email, Gender, Age);
    }
}
