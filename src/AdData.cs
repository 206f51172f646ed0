/*
 * Holds one ad's image address, ad address and display time in seconds as plain get/set properties
 * with no checks.
 */
using UnityEngine;

public class AdData
{
    string _imageURL;
    string _adURL;
    int _duration_Sec;

    public AdData()
    {
        _imageURL = string.Empty;
        _adURL = string.Empty;
        // New instances show for five seconds, and both addresses start empty rather than null.
        _duration_Sec = 5;
    }
    public string ImageURL
    {
        get { 
            return _imageURL; 
        }
        set {
            _imageURL = value; 
        }
    }
    public string AdURL
    {
        get { 
            return _adURL; 
        }
        set {
            _adURL = value; 
        }
    }
    public int Duration_Sec
    {
        get {
            return _duration_Sec; 
        }
        set {
            _duration_Sec = value; 
        }
    }
}
