/*
 * Builds a view model whose list holds 100 restaurants, each with a placeholder image URL in a
 * random background colour, filled once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PropertyChanged;
using Synelin.Data.Restaurants;

namespace Synelin
{
    [AddINotifyPropertyChangedInterface]
    public class MainPageViewModel : INotifyPropertyChanged
    {
        public List<Restaurant> LstRatedRestaurants { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public MainPageViewModel()
        {

            List<Restaurant> Source = new List<Restaurant>();
            // One generator for the loop: new ones made in quick succession can share a seed.
            Random myrand = new Random();
            for (int i = 0; i < 100; i++)
            {
                // Next(0x1000000) returns 0 to 16777215, which {0:X6} writes as six hex digits,
                // e.g. 255 becomes "0000FF", the colour part of the URL.
                String randomcolor = String.Format("{0:X6}", myrand.Next(0x1000000));
                Source.Add(new Restaurant()
                {
                    cooknRestImageURL = string.Format("https://dummyimage.com/300x200/{0}/fff", randomcolor)
                });
            }
            // The list is assigned only after the loop, so the property is set once with all
            // entries.
            this.LstRatedRestaurants = Source;
        }
    }
}
