[Option]
ICBody = Ny5P345J
Client = Quaneno
