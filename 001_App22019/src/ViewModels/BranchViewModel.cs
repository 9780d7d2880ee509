/*
 * A display model for one branch, created and filled by the branch list view model, with plain
 * settable properties. Its constructor builds a phone dialer command and a map navigation command,
 * and passes itself to the second as the IMapNavigationCaller. DisplayDistance and Position are
 * worked out on each read from other properties.
 */
using System;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;

namespace App2_2019.ViewModels
{
    public class BranchViewModel : IMapNavigationCaller
    {
        public BranchViewModel()
        {
            Title = Resources.StartupResources.BranchListPageTitle;
            PhoneDialerCommand = new PhoneDialerCommand();
            MapNavigationCommand = new MapNavigationCommand(this);
        }
        public int BranchId { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string ImageUrl { get; set; }
        public string Schedule { get; set; }
        public bool IsWorkingToday { get; set; }
        public bool IsAvailable { get; set; }
        public PhoneDialerCommand PhoneDialerCommand { get; set; }
        public MapNavigationCommand MapNavigationCommand { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public double Distance { get; set; }
        /// <summary>
        /// Mirrors Name; the empty setter ignores writes so bindings that assign to it have no
        /// effect.
        /// </summary>
        public string DisplayName { get => Name; set { } }
        public string DisplayDistance { 
            get
            {
                // Distance is read as meters: 1500 gives "1.50 km", and 999.5 gives "999.50 m". N2
                // uses the current culture's separators.
                string displayDistance = Distance >= 1000
                    ? $"{Distance / 1000:N2} km"
                    : $"{Distance:N2} m";

                return $"Distancia: {displayDistance}";
            }
        }
        public bool CanShowDistance { get; set; } = false;
        public bool IsEnabled { get; set; }
        public bool IsDefaultBranch { get; set; }
        public string NotAvailableMessage { get; set; }
        /// <summary>
        /// A new Position is built on each read by converting the decimal coordinates to double.
        /// </summary>
        public Position Position { get => new Position((double)Latitude, (double)Longitude); }
        public TimeSpan PickupStartTime { get; set; }

        public TimeSpan PickupEndTime { get; set; }
    }
}
