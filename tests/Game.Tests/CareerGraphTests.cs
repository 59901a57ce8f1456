using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The career graphs (CareerGraphComponent over GraphPlotter): the plotted texture and the marker of the highest
/// point placed between the graph's corners.
/// </summary>
public class CareerGraphTests
{
	[Fact]
	public void TheHighestPointIsPlottedAndMarkedBetweenTheGraphCorners()
	{
		Host.Reset();
		CareerGraphComponent graph = Host.Place<CareerGraphComponent>("UI Root/rating_graph");
		graph.MinPointsForGraph = 2;
		graph.GraphBottomLeft.localPosition = new Vector3(-100f, -50f, 0f);
		graph.GraphTopRight.localPosition = new Vector3(100f, 50f, 0f);

		// The highest value, 1250, is the second of three points, so x = 1/2 = 0.5; against the
		// maximum 2500, y = 1250/2500 = 0.5.
		graph.SetData(new List<int> { 1000, 1250, 1200 }, 2500);

		Vector2 highest = graph.GraphPlotter.GetHighestPointPercent();
		Assert.Equal(0.5f, highest.x, 3);
		Assert.Equal(0.5f, highest.y, 3);
		// Halfway between the corners (-100,-50) and (100,50) is the origin.
		Assert.Equal(new Vector3(0f, 0f, 0f), graph.MaxPointPivot.localPosition);
		Assert.Equal("1250", graph.MaxValue.text);
		Texture2D texture = Assert.IsType<Texture2D>(graph.GraphTexture.mainTexture);
		Assert.True(texture.GetPixel(texture.width / 2, texture.height / 2) == graph.GraphPlotter.LineColor);
		Assert.True(texture.GetPixel(texture.width / 2, texture.height - 1) == graph.GraphPlotter.BackgroundColor);

		// One point is under MinPointsForGraph (2), so the graph gives way to its notice.
		graph.SetData(new List<int> { 1000 }, 2500);
		Assert.True(graph.NotEnoughData.activeSelf);
		Assert.False(graph.GraphTexture.gameObject.activeSelf);
	}
}
