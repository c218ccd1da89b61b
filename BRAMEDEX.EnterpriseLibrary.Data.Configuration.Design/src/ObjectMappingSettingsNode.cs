/*
 * Roots the object-mapping settings in the design tree and keeps two required references into its
 * own sub-tree: the default SQL query and the default object-to-SQL mapping. Each reference setter
 * goes through LinkNodeHelper.CreateReference with a removal handler built once in the
 * constructor. Deleting the referenced node elsewhere in the tree therefore sets the matching
 * field back to null, leaving that required property empty. Dispose detaches both handlers from
 * whichever nodes are still referenced before base disposal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	[Image(typeof(ObjectMappingSettingsNode))]
	[SelectedImage(typeof(ObjectMappingSettingsNode))]
	public class ObjectMappingSettingsNode : ConfigurationNode {
		private SqlQueryNode sqlQueryNode;
		private ObjectSqlMappingNode sqlMappingNode;
		private EventHandler<ConfigurationNodeChangedEventArgs> sqlQueryNodeRemovedHandler;
		private EventHandler<ConfigurationNodeChangedEventArgs> sqlMappingNodeRemovedHandler;
		
		public ObjectMappingSettingsNode()
			:base(Resource.DefaultObjectMappingSettingsNodeName){
			sqlQueryNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnSqlQueryNodeRemoved);
			sqlMappingNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnSqlMappingNodeRemoved);
		}
		
		#region Dispose
		protected override void Dispose (bool disposing){
			// The try/finally makes base.Dispose run even if detaching a handler throws; each
			// reference is checked for null since either may already have been cleared by its
			// removal handler.
			try{
				if (disposing) {
					if ( null != sqlQueryNode ){
						sqlQueryNode.Removed -= sqlQueryNodeRemovedHandler;
					}
					
					if ( null != sqlMappingNode ){
						sqlMappingNode.Removed -= sqlMappingNodeRemovedHandler;
					}
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Properties
		[ReadOnly(true)]
		public override string Name {
			get {
				return base.Name;
			}
		}

        [SRDescription( "DefaultSqlQueryDescription", typeof(Resource ) )]
        [SRCategory( "CategoryGeneral", typeof(Resource) )]
        [Editor ( typeof ( ReferenceEditor ), typeof ( UITypeEditor ) )]
        [ReferenceType( typeof( SqlQueryNode ) )]
        [Required]
        public SqlQueryNode DefaultSqlQuery {
            
            get {
            	return sqlQueryNode;
            }
            
            set {
                sqlQueryNode = LinkNodeHelper.CreateReference(
                    sqlQueryNode,
                    value,
                    sqlQueryNodeRemovedHandler,
                    null);
            }
        }

        [SRDescription( "DefaultSqlMappingDescription", typeof(Resource ) )]
        [SRCategory( "CategoryGeneral", typeof(Resource) )]
        [Editor ( typeof ( ReferenceEditor ), typeof ( UITypeEditor ) )]
        [ReferenceType( typeof( ObjectSqlMappingNode ) )]
        [Required]
        public ObjectSqlMappingNode DefaultObjectSqlMapping {
            
            get {
            	return sqlMappingNode;
            }
            
            set {
                sqlMappingNode = LinkNodeHelper.CreateReference(
                    sqlMappingNode,
                    value,
                    sqlMappingNodeRemovedHandler,
                    null);
            }
        }
        #endregion
        
        #region Event Handlers
		/// <summary>
		/// Adds nothing to the base behaviour.
		/// </summary>
		protected override void OnChildAdded(ConfigurationNodeChangedEventArgs e) {
			base.OnChildAdded(e);
		}
		
		private void OnSqlQueryNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			sqlQueryNode=null;
		}
        
        private void OnSqlMappingNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			sqlMappingNode=null;
		}
        #endregion
	}
}
