/*
 * Declares an empty File class whose only member is a parameterless constructor.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace LegacySystem.IO
{
    public class File
    {
        public File()
        {
        }
    }
}
