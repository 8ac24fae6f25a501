/*
 * Code-behind for a user registration form. The constructor pulls a navigator, a user management
 * service and a dialog service from the IoC container, builds a RegistrationViewModel from them
 * and binds the page to it. A static table of numeric country ids and display names fills the
 * country picker, and a selection handler maps the chosen name back to its id on the view model.
 * Completed handlers on the text entries move focus from field to field. Finishing the last field
 * runs the view model's register command when the command allows it.
 */
using System.Collections.Generic;
using System.Linq;
using QuaroFen.ArtemisManager.Forms.Resources;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
    public partial class RegistrationPage : BasePage
    {
        /// <summary>
        /// Maps the numeric country id stored on the view model to the name shown in the picker; it
        /// is shared by all instances and is only read after initialization. Most ids fall between
        /// 200 and 457, but 100, 458 and 4459 do not, and the run has gaps, so code must use the
        /// keys themselves as ids rather than picker positions. Every name in the table is
        /// distinct, and the reverse lookup in the selection handler relies on that.
        /// </summary>
        static readonly Dictionary<int, string> countryNamesById = new Dictionary<int, string>()
{
            { 200,"Afghanistan"},
            { 201,"Aland Islands"},
            { 202,"Albania"},
            { 203,"Algeria"},
            { 204,"American Samoa"},
            { 205,"Andorra"},
            { 206,"Angola"},
            { 207,"Anguilla"},
            { 208,"Antarctica"},
            { 209,"Antigua and Barbuda"},
            { 210,"Argentina"},
            { 211,"Armenia"},
            { 212,"Aruba"},
            { 213,"Ascension Island"},
            { 214,"Australia"},
            { 215,"Austria"},
            { 216,"Azerbaijan"},
            { 217,"Bahamas"},
            { 218,"Bahrain"},
            { 219,"Bangladesh"},
            { 220,"Barbados"},
            { 221,"Belarus"},
            { 222,"Belgium"},
            { 223,"Belize"},
            { 224,"Benin"},
            { 225,"Bermuda"},
            { 226,"Bhutan"},
            { 227,"Bolivia"},
            { 228,"Bonaire, Sint Eustatius and Saba"},
            { 229,"Bosnia and Herzegovina"},
            { 230,"Botswana"},
            { 231,"Bouvet Island"},
            { 232,"Brazil"},
            { 233,"British Indian Ocean Territory"},
            { 234,"Brunei Darussalam"},
            { 235,"Bulgaria"},
            { 236,"Burkina Faso"},
            { 237,"Burundi"},
            { 238,"Cambodia"},
            { 239,"Cameroon"},
            { 240,"Canada"},
            { 241,"Canary Islands"},
            { 242,"Cape Verde"},
            { 243,"Cayman Islands"},
            { 244,"Central African Republic"},
            { 245,"Ceuta, Melilla"},
            { 246,"Chad"},
            { 247,"Chile"},
            { 248,"China"},
            { 249,"Christmas Island"},
            { 250,"Clipperton Island"},
            { 251,"Cocos (Keeling) Islands"},
            { 252,"Colombia"},
            { 253,"Comoros"},
            { 254,"Congo"},
            { 255,"Congo, the Democratic Republic of the"},
            { 256,"Cook Islands"},
            { 257,"Costa Rica"},
            { 259,"Croatia"},
            { 260,"Cuba"},
            { 261,"Cura‡ao"},
            { 262,"Cyprus"},
            { 263,"Czech Republic"},
            { 258,"C“te d'Ivoire"},
            { 264,"Denmark"},
            { 265,"Diego Garcia"},
            { 266,"Djibouti"},
            { 267,"Dominica"},
            { 268,"Dominican Republic"},
            { 269,"Ecuador"},
            { 270,"Egypt"},
            { 271,"El Salvador"},
            { 272,"Equatorial Guinea"},
            { 273,"Eritrea"},
            { 274,"Estonia"},
            { 275,"Ethiopia"},
            { 276,"European Union"},
            { 277,"Falkland Islands (Malvinas)"},
            { 278,"Faroe Islands"},
            { 279,"Fiji"},
            { 280,"Finland"},
            { 281,"France"},
            { 282,"France, Metropolitan"},
            { 283,"French Guiana"},
            { 284,"French Polynesia"},
            { 285,"French Southern Territories"},
            { 286,"Gabon"},
            { 287,"Gambia"},
            { 288,"Georgia"},
            { 289,"Germany"},
            { 290,"Ghana"},
            { 291,"Gibraltar"},
            { 4459,"Great Britain (UK)"},
            { 292,"Greece"},
            { 293,"Greenland"},
            { 294,"Grenada"},
            { 295,"Guadeloupe"},
            { 296,"Guam"},
            { 297,"Guatemala"},
            { 298,"Guernsey"},
            { 299,"Guinea"},
            { 300,"Guinea-Bissau"},
            { 301,"Guyana"},
            { 302,"Haiti"},
            { 303,"Heard Island and McDonald Islands"},
            { 304,"Holy See (Vatican City State)"},
            { 305,"Honduras"},
            { 306,"Hong Kong"},
            { 307,"Hungary"},
            { 308,"Iceland"},
            { 309,"India"},
            { 310,"Indonesia"},
            { 311,"Iran, Islamic Republic of"},
            { 312,"Iraq"},
            { 313,"Ireland"},
            { 314,"Isle of Man"},
            { 315,"Israel"},
            { 316,"Italy"},
            { 317,"Jamaica"},
            { 318,"Japan"},
            { 319,"Jersey"},
            { 320,"Jordan"},
            { 321,"Kazakhstan"},
            { 322,"Kenya"},
            { 323,"Kiribati"},
            { 324,"Korea, Democratic People's Republic of"},
            { 325,"Korea, Republic of"},
            { 326,"Kuwait"},
            { 327,"Kyrgyzstan"},
            { 328,"Lao People's Democratic Republic"},
            { 329,"Latvia"},
            { 330,"Lebanon"},
            { 331,"Lesotho"},
            { 332,"Liberia"},
            { 333,"Libya"},
            { 334,"Liechtenstein"},
            { 335,"Lithuania"},
            { 336,"Luxembourg"},
            { 337,"Macao"},
            { 338,"Macedonia, the former Yugoslav Republic of"},
            { 339,"Madagascar"},
            { 340,"Malawi"},
            { 341,"Malaysia"},
            { 342,"Maldives"},
            { 343,"Mali"},
            { 344,"Malta"},
            { 345,"Marshall Islands"},
            { 346,"Martinique"},
            { 347,"Mauritania"},
            { 348,"Mauritius"},
            { 349,"Mayotte"},
            { 350,"Mexico"},
            { 351,"Micronesia, Federated States of"},
            { 352,"Moldova, Republic of"},
            { 353,"Monaco"},
            { 354,"Mongolia"},
            { 355,"Montenegro"},
            { 356,"Montserrat"},
            { 357,"Morocco"},
            { 358,"Mozambique"},
            { 359,"Myanmar"},
            { 360,"Namibia"},
            { 361,"Nauru"},
            { 362,"Nepal"},
            { 363,"Netherlands"},
            { 364,"New Caledonia"},
            { 365,"New Zealand"},
            { 366,"Nicaragua"},
            { 367,"Niger"},
            { 368,"Nigeria"},
            { 369,"Niue"},
            { 370,"Norfolk Island"},
            { 371,"Northern Mariana Islands"},
            { 372,"Norway"},
            { 373,"Oman"},
            { 374,"Pakistan"},
            { 375,"Palau"},
            { 376,"Palestinian Territory, Occupied"},
            { 377,"Panama"},
            { 378,"Papua New Guinea"},
            { 379,"Paraguay"},
            { 380,"Peru"},
            { 381,"Philippines"},
            { 382,"Pitcairn"},
            { 383,"Poland"},
            { 384,"Portugal"},
            { 385,"Puerto Rico"},
            { 386,"Qatar"},
            { 387,"Reunion"},
            { 388,"Romania"},
            { 458,"Russia"},
            { 389,"Russian Federation (Russia)"},
            { 390,"Rwanda"},
            { 391,"Saint Barthelemy"},
            { 392,"Saint Helena, Ascension and Tristan da Cunha"},
            { 393,"Saint Kitts and Nevis"},
            { 394,"Saint Lucia"},
            { 395,"Saint Martin (French part)"},
            { 396,"Saint Pierre and Miquelon"},
            { 397,"Saint Vincent and the Grenadines"},
            { 398,"Samoa"},
            { 399,"San Marino"},
            { 400,"Sao Tome and Principe"},
            { 401,"Saudi Arabia"},
            { 402,"Senegal"},
            { 403,"Serbia"},
            { 404,"Seychelles"},
            { 405,"Sierra Leone"},
            { 406,"Singapore"},
            { 407,"Sint Maarten (Dutch part)"},
            { 408,"Slovakia"},
            { 409,"Slovenia"},
            { 410,"Solomon Islands"},
            { 411,"Somalia"},
            { 412,"South Africa"},
            { 413,"South Georgia and the South Sandwich Islands"},
            { 414,"South Sudan"},
            { 415,"Spain"},
            { 416,"Sri Lanka"},
            { 417,"Sudan"},
            { 418,"Suriname"},
            { 419,"Svalbard and Jan Mayen"},
            { 420,"Swaziland"},
            { 421,"Sweden"},
            { 422,"Switzerland"},
            { 423,"Syrian Arab Republic"},
            { 424,"Taiwan, Province of China"},
            { 425,"Tajikistan"},
            { 426,"Tanzania, United Republic of"},
            { 427,"Thailand"},
            { 428,"Timor-Leste"},
            { 429,"Togo"},
            { 430,"Tokelau"},
            { 431,"Tonga"},
            { 432,"Trinidad and Tobago"},
            { 433,"Tristan da Cunha"},
            { 434,"Tunisia"},
            { 435,"Turkey"},
            { 436,"Turkmenistan"},
            { 437,"Turks and Caicos Islands"},
            { 438,"Tuvalu"},
            { 439,"Uganda"},
            { 440,"Ukraine"},
            { 441,"United Arab Emirates"},
            { 442,"United Kingdom (GB)"},
            { 444,"United States Minor Outlying Islands"},
            { 100,"United States of America"},
            { 445,"Uruguay"},
            { 447,"Uzbekistan"},
            { 448,"Vanuatu"},
            { 449,"Venezuela, Bolivarian Republic of"},
            { 450,"Viet Nam"},
            { 451,"Virgin Islands, British"},
            { 452,"Virgin Islands, U.S."},
            { 453,"Wallis and Futuna"},
            { 454,"Western Sahara"},
            { 455,"Yemen"},
            { 456,"Zambia"},
            { 457,"Zimbabwe"}
        };

        /// <summary>
        /// Wires the whole page in one pass. The controls must exist before anything touches them,
        /// and the view model must exist before the handlers that capture it are attached.
        /// </summary>
        public RegistrationPage()
        {
            // Creates the XAML-declared controls such as countryNameEntry and emailEntry; every
            // later line uses them, so this call has to come first.
            InitializeComponent();
            // Dependencies are resolved from the static IoC container at construction time rather
            // than passed in, so the page can be created with no arguments.
            var navigator = IoC.Get<INavigator>();

            // The user management service is passed into the view model together with the
            // navigator and dialogs; the page itself never calls it.
            var userService =
                IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.IUserManagementService>();
            var userDialogs = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            // One view model instance per page. The lambdas below close over this local, so the
            // picker handler and the register shortcut act on the same object the page is finally
            // bound to.
            var vm = new RegistrationViewModel(navigator, userDialogs, userService);

            // Picker positions follow the dictionary's key enumeration, so a picker index is not a
            // country id. The selection handler below converts back through the name instead.
            foreach (var countryId in countryNamesById.Keys)
            {
                // Only the display string goes into the picker; the id is not stored with the item
                // and has to be recovered from the table.
                countryNameEntry.Items.Add(countryNamesById[countryId]);
            }
            
            
            // Keeps vm.CountryId in step with the picker, because the picker holds only name
            // strings and not ids.
            countryNameEntry.SelectedIndexChanged += (sender, e) =>
            {
                // SelectedIndex is -1 when nothing is chosen. The guard skips that case, so Items
                // is never indexed with -1 and CountryId keeps whatever value it last had.
                if (countryNameEntry.SelectedIndex != -1)
                {
                    // The selected item is the same string that was copied from the table, so it
                    // can be matched exactly against the dictionary values.
                    var countryName = countryNameEntry.Items[countryNameEntry.SelectedIndex];

                    // Reverse lookup by name. For example, choosing "Canada" scans the keys until
                    // countryNamesById[240] equals "Canada" and sets CountryId to 240. First would
                    // throw if no name matched, but the name always comes from this same
                    // dictionary, so a match exists. Because the names are unique, the match is
                    // the right id.
                    vm.CountryId = countryNamesById.Keys.First(k => countryNamesById[k] == countryName );
                }
            };

            // Puts the cursor in the first field as soon as the page is built.
            emailEntry.Focus();

            // Each Completed handler runs when the user finishes an entry, for example with the
            // keyboard's return key, and moves focus to the next field. Together they give a fixed
            // order through the form.
            emailEntry.Completed += (sender, e) => passwordEntry.Focus();
            passwordEntry.Completed += (sender, e) => passwordEntryAgain.Focus();
            passwordEntryAgain.Completed += (sender, e) => firstNameEntry.Focus();
            firstNameEntry.Completed += (sender, e) => lastNameEntry.Focus();
            lastNameEntry.Completed += (sender, e) => mobileNoEntry.Focus();
            mobileNoEntry.Completed += (sender, e) => jobTitleEntry.Focus();
            jobTitleEntry.Completed += (sender, e) => companyNameEntry.Focus();
            // The chain hands focus to the country picker here, so the user picks a country
            // between the company name and the address.
            companyNameEntry.Completed += (sender, e) => countryNameEntry.Focus();
            // The address fields chain among themselves from addressLine1Entry through city, state
            // and zip.
            addressLine1Entry.Completed += (sender, e) => addressLine2Entry.Focus();
            addressLine2Entry.Completed += (sender, e) => addressLine3Entry.Focus();
            addressLine3Entry.Completed += (sender, e) => cityEntry.Focus();
            cityEntry.Completed += (sender, e) => stateEntry.Focus();
            stateEntry.Completed += (sender, e) => zipEntry.Focus();
            // Finishing the zip field, the last in the chain, submits the form without a separate
            // button press.
            zipEntry.Completed += (sender, e) =>
            {
                // CanExecute is checked first, so the shortcut does nothing while the view model
                // does not allow registration; only then is TryExecute called.
                if (vm.RegisterCommand.CanExecute)
                    vm.RegisterCommand.TryExecute();
            };

            // Setting the binding context last attaches the XAML bindings to the view model built
            // above, after all of the handlers are in place.
            this.BindingContext = vm;
        }
    }
}
