using System.Xml.Serialization;

namespace Windows.SMSService
{
    /// <summary>The gateway's answer to a send; it answers "OK" when the message went out.</summary>
    [XmlType(Namespace = "http://www.smscenter.co.il/")]
    public enum SendMessageReturnValues
    {
        [XmlEnum("OK")]
        sent_successfully
    }

    /// <summary>Push sends a message; Pull sends a questionnaire that the recipient answers.</summary>
    [XmlType(Namespace = "http://www.smscenter.co.il/")]
    public enum SMSOperation
    {
        Push,
        Pull
    }

    /// <summary>Regular fits one SMS; Concatenated joins a longer text from several.</summary>
    [XmlType(Namespace = "http://www.smscenter.co.il/")]
    public enum MessageOptions
    {
        Regular,
        Concatenated
    }

    /// <summary>
    /// Which delivery reports the gateway posts back; only the operations that nothing in the program
    /// calls take it, so no value of it is named here.
    /// </summary>
    [XmlType(Namespace = "http://www.smscenter.co.il/")]
    public enum DeliveryReportMask
    {
    }
}
