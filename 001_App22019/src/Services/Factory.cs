/*
 * Keeps process-wide, in-memory lists of alarms, credit cards, insurances and addresses in static
 * properties, with helpers to read, add, remove and update them, plus fixed data: six states and a
 * hard-coded main menu. Nothing is stored or fetched here, and every caller shares the same static
 * lists, so a change made through one helper is seen everywhere until the process ends. Getters
 * return the live list, or a new empty list while the property is null; add helpers create the
 * list on first use. Removals and updates find the stored item by one key per type: card number,
 * address name, insurance id or medicine.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    public static class Factory
    {
        /// <summary>
        /// Private, so it is created only inside GetUser.
        /// </summary>
        private static List<User> Users { get; set; }
        public static List<Alarm> Alarms { get; set; }
        /// <summary>
        /// Public setters let any code replace a whole list, including with null, which the getters
        /// below treat as empty.
        /// </summary>
        public static List<CreditCard> CreditCards { get; set; }
        public static List<Insurance> Insurances { get; set; }
        public static List<Address> Addresses { get; set; }

        /// <summary>
        /// Builds a new list on every read, so changes made to the returned list are lost on the
        /// next access; ids run from 1 to 6.
        /// </summary>
        public static List<State> States
        {
            get
            {
                return new List<State>()
                {
                    new State()
                    { 
                        StateId = 1, StateName = "Santo Domingo"
                    },
                    new State()
                    {
                        StateId = 2, StateName = "San Cristobal"
                    },
                    new State()
                    {
                        StateId = 3, StateName = "Peravia"
                    },
                    new State()
                    {
                        StateId = 4, StateName = "Maria Trinidad Sanchez"
                    },
                    new State()
                    {
                        StateId = 5, StateName = "Azua"
                    },
                    new State()
                    {
                        StateId = 6, StateName = "Santiago"
                    }
                };
            }
        }

        #region HealthProviders

        internal static IEnumerable<HealthProvider> GetHealthProviders(string search = "")
        {
            var healthProviders= new List<HealthProvider>();

            if(!string.IsNullOrWhiteSpace(search))
            {
                healthProviders = healthProviders.Where(x => x.Name.Contains(search) || x.Address.Contains(search)).ToList();
            }

            return healthProviders;
        }

        #endregion

        #region CreditCards

        /// <summary>
        /// Callers can change the returned live list in place, but the empty fallback is not
        /// stored, so adding to it changes nothing here.
        /// </summary>
        internal static IEnumerable<CreditCard> GetCreditCards()
        {
            if(CreditCards!= null)
            {
                return CreditCards;
            }

            return new List<CreditCard>();
        }

        internal static void RemoveCreditCard(CreditCard creditCard)
        {
            // Removes only the first card with the same CardNumber; when none matches,
            // FirstOrDefault gives null and List.Remove(null) just returns false, so nothing
            // throws.
            if(CreditCards!= null && CreditCards.Count()>0)
            {
                CreditCards.Remove(CreditCards.FirstOrDefault(x => x.CardNumber == creditCard.CardNumber));
            }
        }

        internal static void AddCreditCard(CreditCard creditCard)
        {
            // A null card is ignored and duplicates are not checked, so adding the same card twice
            // stores it twice.
            if (creditCard != null)
            {
                if (CreditCards != null)
                {
                    CreditCards.Add(creditCard);
                }
                else
                {
                    CreditCards = new List<CreditCard>() { creditCard };
                }
            }
        }

        #endregion

        #region Addresses

        internal static IEnumerable<Address> GetAddresses()
        {
            if (Addresses != null)
            {
                // Edits to this returned list change the shared Addresses directly.
                return Addresses;
            }

            return new List<Address>();
        }

        /// <summary>
        /// Needs at least one prior AddAddress, since FirstOrDefault on a null list throws
        /// ArgumentNullException; returns null when no name matches.
        /// </summary>
        internal static Address GetAddress(string addressName)
        {
            return Addresses.FirstOrDefault(x => x.AddressName == addressName);
        }

        internal static void RemoveAddress(Address address)
        {
            if (Addresses != null && Addresses.Count() > 0)
            {
                // Matching is by AddressName, so the first address with that name is removed even
                // if it is a different instance.
                Addresses.Remove(Addresses.FirstOrDefault(x => x.AddressName == address.AddressName));
            }
        }

        /// <summary>
        /// Needs Addresses to exist already; replacing means remove-then-append, so with [Home,
        /// Work] updating Home gives [Work, Home], and when no name matches nothing is removed and
        /// the call acts as an add.
        /// </summary>
        internal static void UpdateAddress(Address address)
        {
            if (address != null)
            {
                Addresses.Remove(Addresses.FirstOrDefault(x=>x.AddressName == address.AddressName));
                Addresses.Add(address);
            }
        }

        internal static void AddAddress(Address address)
        {
            if (address != null)
            {
                if (Addresses != null)
                {
                    Addresses.Add(address);
                }
                else
                {
                    Addresses = new List<Address>() { address };
                }
            }
        }

        #endregion

        #region Insurances

        internal static IEnumerable<Insurance> GetInsurances()
        {
            if (Insurances != null)
            {
                return Insurances;
            }

            return new List<Insurance>();
        }

        /// <summary>
        /// Same precondition as GetAddress: Insurances must have been created by AddInsurance;
        /// returns null when no InsuranceId matches.
        /// </summary>
        internal static Insurance GetInsurance(int insurerId)
        {
            return Insurances.FirstOrDefault(x => x.InsuranceId == insurerId);
        }

        internal static void RemoveInsurance(Insurance insurance)
        {
            if (Insurances != null && Insurances.Count() > 0)
            {
                Insurances.Remove(Insurances.FirstOrDefault(x => x.InsuranceId == insurance.InsuranceId));
            }
        }

        internal static void UpdateInsurance(Insurance insurance)
        {
            if (insurance != null)
            {
                // Moves the updated insurance to the end of the list, and with no matching
                // InsuranceId simply appends it.
                Insurances.Remove(Insurances.FirstOrDefault(x => x.InsuranceId == insurance.InsuranceId));
                Insurances.Add(insurance);
            }
        }

        internal static void AddInsurance(Insurance insurance)
        {
            if(insurance!=null)
            {
                if(Insurances!=null)
                {
                    Insurances.Add(insurance);
                }
                else
                {
                    Insurances = new List<Insurance>() { insurance };
                }
            }
        }

        #endregion

        #region Alarms

        internal static IEnumerable<Alarm> GetAlarms()
        {
            if (Alarms != null)
            {
                return Alarms;
            }

            return new List<Alarm>();
        }

        internal static void RemoveAlarm(Alarm alarm)
        {
            if (Alarms != null && Alarms.Count() > 0)
            {
                // Alarms are matched by Medicine, so with two alarms for the same medicine only
                // the first one in the list is removed.
                Alarms.Remove(Alarms.FirstOrDefault(x => x.Medicine == alarm.Medicine));
            }
        }

        /// <summary>
        /// Like the other add helpers, the first alarm creates the list and a null alarm is
        /// dropped.
        /// </summary>
        internal static void AddAlarm(Alarm alarm)
        {
            if (alarm != null)
            {
                if (Alarms != null)
                {
                    Alarms.Add(alarm);
                }
                else
                {
                    Alarms = new List<Alarm>() { alarm };
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a fixed list of nine options, each naming the command to run, its display text
        /// and an icon file; three of them also carry CollectionType and Title parameters. Nothing
        /// is awaited, so the task completes at once.
        /// </summary>
        internal static async Task<List<MenuOption>> GetMenuOptions()
        {
            return new List<MenuOption>() {
                new MenuOption {
                    Parameters = new HashSet<MenuOptionParameter>()
                        {
                            new MenuOptionParameter()
                            {
                                Key = "CollectionType",
                                Value = "Store"
                            },
                            new MenuOptionParameter()
                            {
                                Key = "Title" ,
                                Value = "Tienda"
                            }
                        },
                    Command = "StoreCommand",
                    Display = "Comprar",
                    IconUrl = "Store.png"
                },
                new MenuOption {
                    Command = "ItemsCommand",
                    Parameters = new HashSet<MenuOptionParameter>()
                    {
                        new MenuOptionParameter()
                        {
                            Key = "CollectionType",
                            Value = "Products"
                        },
                        new MenuOptionParameter()
                        {
                            Key = "Title" ,
                            Value = "Productos"
                        }
                    },
                    Display = "Productos",
                    IconUrl = "Products.png"
                },
                new MenuOption {
                    Command = "BarcodeScannerCommand",
                    Display = "Lector de precios",
                    IconUrl = "Barcode.png"
                },
                new MenuOption {
                    Command = "BranchListCommand",
                    Display = "Sucursales",
                    IconUrl = "GPS.png"
                },
                new MenuOption {
                    Command = "AyudamedCommand",
                    Display = "Ayudamed",
                    IconUrl = "Heart.png"
                },
                new MenuOption {
                    Command = "HealthProvidersCommand",
                    Display = "Directorio Medico",
                    IconUrl = "Doctor.png"
                },
                new MenuOption {
                    Command = "AlarmedCommand",
                    Display = "Alarmed",
                    IconUrl = "Bell.png"
                },
                new MenuOption {
                    Command = "QuadeRixCommand",
                    Display = "QuadeRix",
                    IconUrl = "QuadeRix.png"
                },
                new MenuOption {
                    Parameters = new HashSet<MenuOptionParameter>()
                    {
                        new MenuOptionParameter()
                        {
                            Key = "CollectionType",
                            Value = "Deals"
                        },
                        new MenuOptionParameter()
                        {
                            Key = "Title" ,
                            Value = "Belleza Fiora 2019"
                        }
                    },
                    Command = "DealsCommand",
                    Display = "Belleza Fiora 2019",
                    IconUrl = "Beauty.png"
                }
            };
        }

        public static IEnumerable<Branch> GetBranches(string search = "")
        {
            var branches = new List<Branch>();

            if (!string.IsNullOrWhiteSpace(search))
            {
                branches = branches.Where(x => x.Name.Contains(search) || x.Address.Contains(search)).ToList();
            }

            return branches;
        }

        public static User GetUser(string userName)
        {
            // An empty or missing user list is replaced by a new empty one, so the lookup never
            // runs on null; the result is null when no UserName matches.
            if(Users==null || Users.Count == 0)
            {
                Users = new List<User>();
            }
            return Users.FirstOrDefault(x => x.UserName == userName);
        }

        public static void UpdateUser(string userName, User user)
        {
            if(Users.FirstOrDefault(x=>x.UserName == userName)!=null)
            {
                var currentUser = Users.FirstOrDefault(x => x.UserName == userName);
            }
        }
    }
}
