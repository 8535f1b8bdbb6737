using UnityEngine;
using System;
using System.Xml;

public class TextAssetAccesor : LocalMono {
	
	public TextAsset TargetAsset;
	
	protected override void onAwake(){
		// Timing starts before base.onAwake, so the printed milliseconds include it.
		DateTime beforeDate = DateTime.Now;
		base.onAwake();
		if(TargetAsset!=null){
			XmlDocument xdoc = new XmlDocument();
			// A null resolver means no external resources are fetched while parsing.
			xdoc.XmlResolver = null;
			xdoc.LoadXml( TargetAsset.text );
			// Takes the root element, whether or not an XML declaration precedes it.
			XmlNode node = xdoc.DocumentElement;
			XmlNodeList nodes = node.ChildNodes;
			for(int i=0;i<nodes.Count;i++){
			}
		}
		
		DateTime dt = DateTime.Now;
		print( (dt-beforeDate).TotalMilliseconds );
	}
}
