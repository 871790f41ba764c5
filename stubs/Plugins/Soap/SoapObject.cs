// Stands in for the SOAP client library's SoapObject component (on the "SoapPackage" object): it wraps the parameter
// tree in a SOAP 1.1 envelope (operation element = Service in namespace ServiceNS, one child element per tree node),
// POSTs it to SoapUrl through WWW with the SOAPAction header ServiceNS + Service, and parses the reply back into a
// SimpleTree<DictionaryEntry>: the root is the Envelope, each element a node keyed by its local name, leaves carry
// their text as the value. RequestSync waits for the reply; RequestAsync hands it to the callback in the frame loop.
// A failed or timed-out request gives a null tree (and says why in Details).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using UnityEngine;

public class SoapObject : MonoBehaviour
{
    const string EnvelopeNS = "http://schemas.xmlsoap.org/soap/envelope/";

    public string SoapUrl = string.Empty;
    public string Service = string.Empty;
    public string ServiceNS = string.Empty;
    public string Details = string.Empty;

    public SimpleTree<DictionaryEntry> RequestSync(SimpleTree<DictionaryEntry> request, float timeoutSec)
    {
        WWW www = Post(request);
        System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
        while (!www.isDone && waited.Elapsed.TotalSeconds < timeoutSec)
            Thread.Sleep(1);
        return ReadReply(www);
    }

    public void RequestAsync(SimpleTree<DictionaryEntry> request, SendOrPostCallback cb, float timeoutSec)
    {
        StartCoroutine(WaitForReply(Post(request), cb));
    }

    IEnumerator WaitForReply(WWW www, SendOrPostCallback cb)
    {
        yield return www;
        cb(ReadReply(www));
    }

    WWW Post(SimpleTree<DictionaryEntry> request)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "text/xml; charset=utf-8";
        headers["SOAPAction"] = "\"" + ServiceNS + Service + "\"";
        return new WWW(SoapUrl, BuildEnvelope(request), headers);
    }

    byte[] BuildEnvelope(SimpleTree<DictionaryEntry> request)
    {
        MemoryStream stream = new MemoryStream();
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = new UTF8Encoding(false);
        using (XmlWriter writer = XmlWriter.Create(stream, settings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("soap", "Envelope", EnvelopeNS);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            writer.WriteStartElement("soap", "Body", EnvelopeNS);
            writer.WriteStartElement(Service, ServiceNS);
            WriteChildren(writer, request);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        return stream.ToArray();
    }

    void WriteChildren(XmlWriter writer, SimpleTreeNode<DictionaryEntry> node)
    {
        foreach (SimpleTreeNode<DictionaryEntry> child in node.Children)
        {
            writer.WriteStartElement((string)child.Value.Key, ServiceNS);
            if (child.Children.Count > 0)
                WriteChildren(writer, child);
            else if (child.Value.Value != null)
                writer.WriteString(FormatValue(child.Value.Value));
            writer.WriteEndElement();
        }
    }

    static string FormatValue(object value)
    {
        if (value is bool)
            return XmlConvert.ToString((bool)value);
        if (value is double)
            return XmlConvert.ToString((double)value);
        if (value is float)
            return XmlConvert.ToString((float)value);
        if (value is DateTime)
            return ((DateTime)value).ToString("o");
        IFormattable formattable = value as IFormattable;
        if (formattable != null)
            return formattable.ToString(null, CultureInfo.InvariantCulture);
        return value.ToString();
    }

    SimpleTree<DictionaryEntry> ReadReply(WWW www)
    {
        if (!www.isDone)
        {
            Details = "No reply from " + SoapUrl + " within the timeout";
            return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Details = www.error + " " + www.text;
            return null;
        }

        XmlDocument document = new XmlDocument();
        try
        {
            document.LoadXml(www.text);
        }
        catch (XmlException e)
        {
            Details = "Reply is not XML: " + e.Message;
            return null;
        }

        XmlElement envelope = document.DocumentElement;
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(envelope.LocalName, null));
        AddElements(tree, envelope);
        Details = string.Empty;
        return tree;
    }

    static void AddElements(SimpleTreeNode<DictionaryEntry> node, XmlElement element)
    {
        foreach (XmlNode child in element.ChildNodes)
        {
            XmlElement childElement = child as XmlElement;
            if (childElement == null)
                continue;

            bool leaf = true;
            foreach (XmlNode grandChild in childElement.ChildNodes)
                if (grandChild is XmlElement)
                    leaf = false;

            object value = null;
            if (leaf && childElement.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") != "true")
                value = childElement.InnerText;
            SimpleTreeNode<DictionaryEntry> childNode = node.Children.Add(new DictionaryEntry(childElement.LocalName, value));
            if (!leaf)
                AddElements(childNode, childElement);
        }
    }
}
