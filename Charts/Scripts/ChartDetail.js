// Client side of ChartDetail.aspx

// shows that a request is on its way
function Disable() {
    document.body.style.cursor = "wait";
}

// lets only digits into a numeric text box
function Text_NumKeyPress(evt) {
    var code = evt.which ? evt.which : evt.keyCode;
    return code < 32 || (code >= 48 && code <= 57);
}

// EOD data has no compression mode and no tick data days
function OnDataTypeChange() {
    var isEOD = document.getElementById("ddlDataType").selectedIndex === 2;
    document.getElementById("ddlComprsnMode").disabled = isEOD;
    document.getElementById("txtTickTrdngDays").disabled = isEOD;
}

// the mandatory chart details must be filled before the template is saved
function ValidateTemplate(source, args) {
    var required = ["txtChartURL", "txtChartFTPServer", "txtChrtFTPUN", "txtChrtFTPPort"];
    args.IsValid = true;
    for (var i = 0; i < required.length; i++) {
        var box = document.getElementById(required[i]);
        if (box && box.value.replace(/\s/g, "") === "") {
            args.IsValid = false;
        }
    }
    if (!args.IsValid) {
        showModalPopup("Please fill the mandatory (*) fields.");
    }
}

// shows a message in the page's error dialog
function showModalPopup(message) {
    var show = function () {
        var dialog = document.getElementById("errorDialog");
        dialog.innerHTML = message;
        dialog.style.display = "block";
    };
    if (document.getElementById("errorDialog")) {
        show();
    } else {
        window.addEventListener("load", show);
    }
}
