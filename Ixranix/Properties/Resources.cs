/*
 * Exposes the program's embedded images and icons as typed static properties, all read through one
 * shared ResourceManager that is built on first use. Each getter turns a fixed numeric key into a
 * resource name through StringTable.StringTable.Lookup, asks the manager for that entry under the
 * optional Culture override, and casts the result to Bitmap or Icon. The static constructor
 * initializes the string table before any member of the class is touched, so that step always
 * comes before the getters' lookups. Culture is the only shared setting callers can change, and it
 * applies to every lookup made after it is set.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
namespace Ixranix.Properties
{
	/// <summary>
	/// Holds only static state and static accessors. DebuggerNonUserCode makes the debugger treat
	/// these members as non-user code when stepping.
	/// </summary>
	[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal class Resources
	{
		/// <summary>
		/// Cached manager shared by every property. It is null until the ResourceManager getter
		/// first runs, and since that getter is its only assignment, the same instance is reused
		/// from then on.
		/// </summary>
		private static ResourceManager resourceMan;

		/// <summary>
		/// Culture override passed to every GetObject call. It stays null unless Culture is set,
		/// and a null culture makes ResourceManager fall back to the current thread's UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		/// <summary>
		/// Marked Advanced so editors can hide it from ordinary member lists. The lazily built
		/// manager behind it is what every image and icon property reads from.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Builds the manager only on the first read. Later reads go straight to the
				// return, so the base name and assembly are resolved once.
				if (resourceMan == null)
				{
					// The base name must match the root name of the embedded resource data, here
					// Ixranix.Properties.Resources. The assembly is taken from the type the
					// runtime handle resolves to. The manager searches that assembly, and its
					// satellite assemblies, for culture-specific entries.
					ResourceManager manager = new ResourceManager("Ixranix.Properties.Resources", Type.GetTypeFromHandle(RuntimeHandles.MetadataResolver.GetTypeHandle(33554617)).Assembly);
					// The field is assigned through a local, so it only ever receives a fully
					// constructed manager.
					resourceMan = manager;
				}
				// Returns the cached instance on every read, whether it was just built or built
				// earlier.
				return resourceMan;
			}
		}

		/// <summary>
		/// Lets callers pin the culture used for every resource lookup in this class instead of the
		/// thread's UI culture. Because the field is static, setting it affects all properties read
		/// afterwards, on every thread.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				// Returns the override as stored, which is null when no culture has been set.
				return resourceCulture;
			}
			set
			{
				// No validation is done. Assigning null restores the default fallback to the
				// current UI culture.
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Every accessor below follows the same path: Lookup maps the fixed number to a resource
		/// name, GetObject loads that entry for resourceCulture, and the cast gives it a type. A
		/// missing entry makes GetObject return null, which the cast passes through as null. An
		/// entry of another type throws InvalidCastException.
		/// </summary>
		internal static Bitmap application_form
		{
			get
			{
				// The key is resolved on every read rather than cached, so each access pays for
				// both the string lookup and the resource fetch.
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114798), resourceCulture);
				// This is a direct cast, not "as", so a stored object that is not a Bitmap throws
				// here instead of silently becoming null.
				return (Bitmap)@object;
			}
		}

		internal static Bitmap application_side_contract
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114834), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// application_side_contract and application_side_expand read separate keys. Neither getter
		/// caches its result, so code that swaps between the two triggers a fresh manager lookup on
		/// each read.
		/// </summary>
		internal static Bitmap application_side_expand
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114888), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap bullet_go
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114938), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap chart_bar
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114960), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap chart_line
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(114982), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap chart_pie
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115006), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap colorPlate32
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115028), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap cross
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115056), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap Cumulative48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115070), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Reads a different key from Cumulative48, so the two properties fetch separate entries
		/// even though their names differ only by the suffix.
		/// </summary>
		internal static Bitmap Cumulative48_1
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115098), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap DessatDesktop
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115130), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// This is one of six Icon-typed accessors, with icons8_checked_48, icons8_checkmark_48,
		/// icons8_formula_fx_green_48, icons8_lock_orange_48 and icons8_r_48. Their stored entries
		/// must be Icon objects, because these getters cast to Icon.
		/// </summary>
		internal static Icon DessatStdf
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115160), resourceCulture);
				// Because of the cast to Icon, a Bitmap stored under this key would throw
				// InvalidCastException. Callers that need an image must convert the icon
				// themselves, for example with Icon.ToBitmap.
				return (Icon)@object;
			}
		}

		internal static Bitmap disk
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115184), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap folder
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115196), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap folder_add
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115212), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_add_folder_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115236), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// The 40 and 48 suffixes map to distinct keys, so each is its own stored entry rather than
		/// a rescaled copy of the other.
		/// </summary>
		internal static Bitmap icons8_add_folder_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115280), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_attach_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115324), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_brief_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115360), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_business_report_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115394), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_candlestick_chart_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115448), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Returned as Icon, so it can be assigned directly where an Icon is expected, such as a
		/// form's Icon property, without conversion.
		/// </summary>
		internal static Icon icons8_checked_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115506), resourceCulture);
				return (Icon)@object;
			}
		}

		/// <summary>
		/// Uses a separate key from icons8_checked_48 just above, so the two are independent
		/// entries.
		/// </summary>
		internal static Icon icons8_checkmark_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115544), resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap icons8_close_window_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115586), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_color_wheel_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115634), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_combo_chart_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115680), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_copy_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115726), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_delete_row_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115758), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_document_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115802), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_edit_row_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115842), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_empty_trash_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115882), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_export_ndf_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115928), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_filter_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(115972), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Also Icon-typed. Storing a bitmap under this key would require changing the return type
		/// and the cast together.
		/// </summary>
		internal static Icon icons8_formula_fx_green_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116008), resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap icons8_graph_report_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116064), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_HBin_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116112), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_header_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116144), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_HeaderNum_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116180), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_heat_map_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116222), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Like every getter here, it hands back whatever object the manager returns. The class
		/// keeps no reference to it, so the caller decides its lifetime and any disposal.
		/// </summary>
		internal static Bitmap icons8_help_144
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116262), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_image_gallery_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116296), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_info_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116346), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_internet_256
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116378), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_line_chart_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116420), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_list_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116464), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Icon-typed as well. Code that treats every property of this class as a Bitmap will not
		/// compile against this one.
		/// </summary>
		internal static Icon icons8_lock_orange_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116496), resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap icons8_Lot_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116542), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_LSL_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116572), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_merge_files_64
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116602), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_normal_distribution_histogram_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116648), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_opened_folder_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116730), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Separate from icons8_opened_folder_40 above. Each getter reads its own key, and changing
		/// the stored entry for one size leaves the other untouched.
		/// </summary>
		internal static Bitmap icons8_opened_folder_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116780), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_PartId_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116830), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_pause_button_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116866), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_PF_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116914), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_play_64
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116942), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_policy_document_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(116974), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_presentation_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117028), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// The last of the Icon-typed accessors. Every other property in the class returns Bitmap.
		/// </summary>
		internal static Icon icons8_r_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117076), resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap icons8_ri_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117102), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_save_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117130), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_SBin_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117162), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_scatter_plot_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117194), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// The trailing 1 is part of the property name only. The getter reads its own key, distinct
		/// from icons8_scatter_plot_48.
		/// </summary>
		internal static Bitmap icons8_scatter_plot_481
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117242), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_separate_document_64
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117292), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_Series1_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117350), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_Series2_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117388), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_settings_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117426), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_SiteNum_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117466), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_sync_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117504), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_TName_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117536), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_TNum_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117570), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_true_false_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117602), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_TT_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117646), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_Unit_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117674), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_user_manual_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117706), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_USL_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117752), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_Wafer_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117782), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_web_shield_40
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117816), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_XCoord_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117860), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap icons8_YCoord_48
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117896), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap MIR
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117932), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Reads a different key from MIR, so the two properties return separate entries.
		/// </summary>
		internal static Bitmap MIR1
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117942), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap open_csv
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117954), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap OpenNDF
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117974), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap page_copy
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(117992), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap pareto
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118014), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap pencil
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118030), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap picture_save
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118046), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Like the rest, PMap resolves its key and fetches its entry on each access. Holding the
		/// returned Bitmap avoids repeating that work in tight loops such as repeated redraws.
		/// </summary>
		internal static Bitmap PMap
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118074), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap resultset_next
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118086), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap setting
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118118), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap shape_align_left
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118136), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap smart
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118172), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap StackedMap
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118186), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap stop
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118210), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap sum
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118222), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap table
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118232), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap table_gear
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118246), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap table_refresh
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118270), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap table_save
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118300), resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap tableStatistical
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118324), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// The last accessor. A new entry follows the same pattern: a getter with its own key and a
		/// cast that matches the type of the stored object.
		/// </summary>
		internal static Bitmap WaferMapIcon
		{
			get
			{
				object @object = ResourceManager.GetObject(StringTable.StringTable.Lookup(118360), resourceCulture);
				return (Bitmap)@object;
			}
		}

		/// <summary>
		/// Internal instance constructor. Every member is static, so no instance is needed to read
		/// resources. Creating one runs the bootstrap call below, after the static constructor has
		/// already run.
		/// </summary>
		internal Resources()
		{
			// Called on every construction of an instance. The class keeps no flag that limits it
			// to a single call.
			Bootstrap.Initializer.Initialize();
		}

		/// <summary>
		/// The runtime runs this static constructor once, before the first access to any static
		/// member or the creation of the first instance. That puts the string table's
		/// initialization ahead of every Lookup call in the getters and ahead of the instance
		/// constructor's bootstrap call.
		/// </summary>
		static Resources()
		{
			// If this call throws, the runtime wraps the exception in TypeInitializationException.
			// Every later use of the class then throws again, so no resource in this class can be
			// read.
			StringTable.StringTable.Initialize();
		}
	}
}
