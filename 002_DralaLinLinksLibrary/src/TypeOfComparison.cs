/*
 * Names four kinds of comparison: name, type, path and description.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;

namespace DralaLin.LinksLibrary {
  public enum TypeOfComparison { Name,Type,Path,Description }
}
