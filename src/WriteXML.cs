/*
 * Writes a fixed sample mission as XML: a Mission root with Title and Description, then Red and
 * Blue sections. Each section holds a Budget, an Aircraft list, and Samsite and Bases groups that
 * give a Count followed by X-Position and Y-Position pairs.
 */
using UnityEngine;
using System.Xml;

public class WriteXML {

    public void writeMissionXML(){

    }

    public void writeTest()
    {

        // A relative file name resolves against the process's current directory; the using block
        // disposes the writer, which flushes and closes the file.
        using (XmlWriter writer = XmlWriter.Create("Cmission01.xml"))
        {
            writer.WriteStartDocument();

            writer.WriteStartElement("Mission");
            writer.WriteElementString("Title", "mission01");
            writer.WriteElementString("Description", "Kill All");
            writer.WriteStartElement("Red");
            // Budgets are written as display text with a currency sign and commas, not as plain
            // numbers.
            writer.WriteElementString("Budget", "$1,000,000.00");
            writer.WriteStartElement("Aircraft");
            writer.WriteElementString("Aircraft", "B22");
            writer.WriteElementString("Aircraft", "F6");
            writer.WriteEndElement();

            writer.WriteStartElement("Samsite");
            writer.WriteElementString("Count", "1");
            writer.WriteElementString("X-Position", "25");
            writer.WriteElementString("Y-Position", "25");
            writer.WriteEndElement();

            writer.WriteStartElement("Bases");
            writer.WriteElementString("Count", "1");
            writer.WriteElementString("X-Position", "25");
            writer.WriteElementString("Y-Position", "25");
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteStartElement("Blue");
            writer.WriteElementString("Budget", "$5,000,000.00");
            writer.WriteStartElement("Aircraft");
            writer.WriteElementString("Aircraft", "B22");
            writer.WriteElementString("Aircraft", "F6");
            writer.WriteEndElement();

            writer.WriteStartElement("Samsite");
            // Count 2 is followed by two position pairs, while blue's Bases has Count 0 and no
            // positions.
            writer.WriteElementString("Count", "2");
            writer.WriteElementString("X-Position", "25");
            writer.WriteElementString("Y-Position", "25");
            writer.WriteElementString("X-Position", "25");
            writer.WriteElementString("Y-Position", "25");
            writer.WriteEndElement();

            writer.WriteStartElement("Bases");
            writer.WriteElementString("Count", "0");
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }
}
