/*
 * Holds three optional values: a start date that may be absent, a list of favorite song names and
 * the name of one played song.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Xml.Serialization;
using System.Windows.Media.Animation;

namespace Panda
{
    public class Archive
    {
        public DateTime? StartDate { get; set; }
        public List<string> FavoriteSongs { get; set; }
        public string PlayedSong { get; set; }
    }
}
