/*
 * Holds one health provider's data for the detail page, together with commands to dial its phone
 * and to navigate to its location. It passes itself to MapNavigationCommand as the
 * IMapNavigationCaller. IsHospital and IsDoctor are read from HealthProviderType, and no property
 * raises change notifications.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using System.Collections.Generic;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class HealthProviderViewModel : IMapNavigationCaller
    {
        #region properties
        public string Title { get; set; }
        /// <summary>
        /// Computed on every read, so it follows HealthProviderType but does not notify bindings
        /// when that changes.
        /// </summary>
        public bool IsHospital => this.HealthProviderType == HealthProviderType.Hospital;
        public bool IsDoctor => this.HealthProviderType == HealthProviderType.Doctor;
        #endregion

        public HealthProviderViewModel()
        {
            Title = StartupResources.HealthProviderPageTitle;

            PhoneDialerCommand = new PhoneDialerCommand();
            // The command receives this instance so that it can read the provider's location when
            // it runs.
            MapNavigationCommand = new MapNavigationCommand(this);
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public HealthProviderType HealthProviderType { get; set; }
        public ICollection<Specialty> Specialties { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public City City { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public PhoneDialerCommand PhoneDialerCommand { get; set; }
        public MapNavigationCommand MapNavigationCommand { get; set; }
        public string DisplayName
        {
            get => Name;
            // The setter discards the value, so DisplayName always returns Name.
            set { }
        }
    }
}
