/*
 * Plain data holder for one inbox entry: the message id, the sender's Facebook id, name and
 * picture, a message type and whether it was accepted. Strings start empty, the type starts at -1
 * until set, and logString builds a one-line summary for logs.
 */
using UnityEngine;

public class InboxMessage {

    private string _MessageId        = string.Empty;  
    private string _SenderFbId       = string.Empty;    
    private string _SenderFbName     = string.Empty;  
    private string _SenderFbPic      = string.Empty;
    private int    _MessageType      = -1;  
    private bool   _Accept           = false;

    public InboxMessage() {

    }

    public string messageId {
        get { return _MessageId; }
        set { _MessageId = value; }
    }

    public string senderId {
        get { return _SenderFbId; }
        set { _SenderFbId = value; }
    }

    public string senderName {
        get { return _SenderFbName; }
        set { _SenderFbName = value; }
    }

    public string senderPic {
        get { return _SenderFbPic; }
        set { _SenderFbPic = value; }
    }

    public int messageType {
        get { return _MessageType; }
        set { _MessageType = value; }
    }

    public bool accepted {
        get { return _Accept; }
        set { _Accept = value; }
    }

    public string logString() {
        return "Sender ID: " + _MessageId + ",  Sender ID: " + _SenderFbId + ", ItemType: " + _MessageType;
    }
}
