/*
 * Loads banner images for the home page into a bindable list. Once some images exist, it starts a
 * 10-second timer that steps Position through them and wraps back to the first. LoadImages reports
 * to the owning HomeViewModel that carousel loading has ended, on success or failure, and passes
 * any error to the home's handler. It starts the timer only while timerStarted is false.
 */
using App2_2019.Models;
using App2_2019.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class CarouselComponent : NotifyPropertyChanged, Interfaces.IPageComponent
    {
        private int position;
        /// <summary>
        /// Becomes true only after Device.StartTimer returns without throwing, and nothing resets
        /// it.
        /// </summary>
        private bool timerStarted;

        public CarouselComponent(HomeViewModel home)
        {
            Home = home;
            Images = new ObservableCollection<BannerItem>();
            ComponentType = ComponentType.Carousel;
            GoToUrlCommand = new Commands.GoToUrlCommand();
        }

        public int OrderNumber { get; set; }
        public string Name { get; set; }
        public int Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged("Position");
            }
        }
        public Commands.GoToUrlCommand GoToUrlCommand { get; set; }
        public ComponentType ComponentType { get; }
        private readonly HomeViewModel Home;
        public ObservableCollection<BannerItem> Images { get; }

        
        public async void LoadImages()
        {
            try
            {
                // Clearing first makes a reload replace the list instead of appending to it.
                Images.Clear();
                var images = await CompanyFactory.GetBannerImages();
                foreach (var image in images)
                {
                    Images.Add(image);
                }
                // With no images, no timer starts, so Position stays unchanged. A later load keeps
                // the timer already running.
                if (images.Any() && !timerStarted)
                {
                    StartCarouselTimer();
                }
                
                Home.IsLoadingCarousel = false;
            }
            catch (Exception e)
            {
                Home.IsLoadingCarousel = false;
                await Home.HandleException(e);
            }
        }

        /// <summary>
        /// Starts the one timer that advances the slides; it never stops.
        /// </summary>
        public async void StartCarouselTimer()
        {
            try
            {
                Device.StartTimer(TimeSpan.FromSeconds(10), () =>
                {
                    // With 3 images, Position goes 0, 1, 2, then the else branch sets it back to
                    // 0. If the list is later emptied, Count - 1 is -1, so every tick sets
                    // Position to 0.
                    if (Position < Images.Count - 1)
                    {
                        Position += 1;
                    }
                    else
                    {
                        Position = 0;
                    }
                    // Returning true tells Device.StartTimer to schedule the next tick.
                    return true;
                });
                timerStarted = true;
            }
            catch (Exception e)
            {
                Home.IsLoadingCarousel = false;
                await Home.HandleException(e);
            }
        }
    }
}
