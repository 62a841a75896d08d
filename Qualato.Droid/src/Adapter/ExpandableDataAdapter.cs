/*
 * Feeds an ExpandableListView from a list of Group objects. Each group is a header row showing its
 * Name. Each child row shows the key of one dictionary entry from that group's Items, while
 * GetChild hands back the entry's value. A row is inflated from its help menu layout only when no
 * recycled view is passed in. The group list is read on every call, so rows added to it later show
 * up the next time the list view asks.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Qualato.Droid.Models;

namespace Qualato.Droid.Adapter
{
    public class ExpandableDataAdapter : BaseExpandableListAdapter
    {
        private readonly Context _context;
        private readonly IList<Group> _groups;

        public ExpandableDataAdapter(Context context, IList<Group> groups)
        {
            _context = context;
            _groups = groups;
        }

        public override Object GetChild(int groupPosition, int childPosition)
        {
            // Returns the entry's value, the id side, while GetChildView shows the key of the same
            // entry.
            return _groups[groupPosition].Items[childPosition].Values.First();
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Example: with 2 groups, group 1 child 3 gives 1 * 2 + 3 = 5.
            return groupPosition * _groups.Count + childPosition;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView,
            ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = ((LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.HelpMenuChild, null);
            }

            var item = _groups[groupPosition].Items[childPosition];

            convertView.FindViewById<TextView>(Resource.Id.helpMenuChildText).Text = item.Keys.First();

            return convertView;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _groups[groupPosition].Items.Count;
        }

        public override Object GetGroup(int groupPosition)
        {
            return _groups[groupPosition];
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = ((LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.HelpMenuHeader, null);
            }

            var groupText = convertView.FindViewById<TextView>(Resource.Id.helpMenuGroupText);
            groupText.Text = _groups[groupPosition].Name;

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Every child row reports as selectable, so child taps reach the list's
            // OnChildClickListener.
            return true;
        }

        public override int GroupCount => _groups.Count;
        public override bool HasStableIds => true;
    }
}
