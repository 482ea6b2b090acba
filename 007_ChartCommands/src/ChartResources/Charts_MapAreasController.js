// Image map areas of the chart (drill-down labels, legend items): the pointer shows that an area can be clicked.

function OnMouseOver() {
    document.body.style.cursor = 'pointer';
}

function OnMouseOut() {
    document.body.style.cursor = '';
}

function LegendOnMouseOver() {
    OnMouseOver();
}

function LegendOnMouseOut() {
    OnMouseOut();
}
